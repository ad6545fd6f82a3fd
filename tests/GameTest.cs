using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using CakewalkIoC;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// A fresh world for each test: no objects, no services, no listeners of a former test on the
/// game's static signals, and a persistent data folder of the test class's own.
/// </summary>
public abstract class GameTest
{
	static readonly Dictionary<Type, string> folders = new Dictionary<Type, string>();

	protected GameTest()
	{
		string folder;
		if (!folders.TryGetValue(GetType(), out folder))
			folders[GetType()] = folder = Path.Combine(Path.GetTempPath(), "fishing-tests", GetType().Name + "-" + Guid.NewGuid().ToString("N"));
		Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", folder);
		FrameLoop.Reset();
		UnityEngine.Random.InitState(0);
		IoCContainer.Reset();
		foreach (Type type in typeof(Quest).Assembly.GetTypes())
			foreach (FieldInfo field in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
				if (!type.ContainsGenericParameters)
					DropInstanceListeners(field.GetValue(null));
	}

	static void DropInstanceListeners(object signal)
	{
		FieldInfo listeners = null;
		for (Type t = signal == null ? null : signal.GetType(); t != null && listeners == null; t = t.BaseType)
			listeners = t.GetField("listeners", BindingFlags.Instance | BindingFlags.NonPublic);
		if (listeners == null)
			return;
		IList list = (IList)listeners.GetValue(signal);
		for (int i = list.Count - 1; i >= 0; i--)
		{
			Delegate d = (Delegate)list[i];
			if (d.Target != null && d.Target.GetType().Name != "<>c")
				list.RemoveAt(i);
		}
	}

	protected static T Service<T>()
	{
		return (T)IoCContainer.Resolve(typeof(T));
	}

	protected static T Make<T>(string name) where T : Component
	{
		return new GameObject(name).AddComponent<T>();
	}

	protected static void Frames(int count = 1, float deltaTime = 1f / 60f)
	{
		FrameLoop.Run(count, deltaTime);
	}
}

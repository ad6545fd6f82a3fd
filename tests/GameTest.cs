using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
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

	// A node of a prefab: outside the scene until Instantiate copies its root.
	protected static GameObject Prefab(string name, GameObject parent, params Type[] components)
	{
		GameObject node = FrameLoop.Prefab(name);
		foreach (Type type in components)
			node.AddComponent(type);
		if (parent != null)
			node.transform.parent = parent.transform;
		return node;
	}

	// The object at a path of names under the parent ("a/b/c"), made where it is missing.
	protected static GameObject Child(GameObject parent, string path)
	{
		foreach (string name in path.Split('/'))
		{
			Transform t = parent.transform.Find(name);
			if (t == null)
				(t = new GameObject(name).transform).SetParent(parent.transform);
			parent = t.gameObject;
		}
		return parent;
	}

	// The fish and gear registries of a lake scene: one fish prefab for every species, a bait
	// prefab for every bait type.
	protected static GearRegistry Registries()
	{
		GameObject registries = new GameObject("Registries");
		registries.SetActive(false);
		GameObject fish = Prefab("Fish", null, typeof(Animation), typeof(Fish));
		foreach (string clip in new[] { "Swim", "Hooked", "Struggle", "PullUp" })
			fish.GetComponent<Animation>().AddClip(new AnimationClip(), clip);
		fish.GetComponent<Fish>().SplashParticlesPrefab = Prefab("Splash", null, typeof(ParticleSystem));
		Prefab("Body", fish, typeof(SkinnedMeshRenderer));
		registries.AddComponent<FishRegistry>().fishPrefabs = Enum.GetValues(typeof(FishType)).Cast<FishType>()
			.Select(type => new FishRegistry.PrefabInfo { fishType = type, prefab = fish }).ToArray();
		GearRegistry gear = registries.AddComponent<GearRegistry>();
		gear.baits = Enum.GetValues(typeof(BaitType)).Cast<BaitType>()
			.Select(type => new GearRegistry.BaitInfo { baitType = type, prefab = Prefab(type.ToString(), null, typeof(MeshRenderer), typeof(Bait)) }).ToArray();
		registries.SetActive(true);
		return gear;
	}

	// The player's eyes: the gaze crosshair on a camera (a new one 100 m before the origin when none
	// is given) that can gaze at every layer.
	protected static CrosshairTimer Eyes(Transform camera = null)
	{
		if (camera == null)
			(camera = Make<Camera>("Camera").transform).position = new Vector3(0f, 0f, -100f);
		CrosshairTimer crosshair = camera.gameObject.AddComponent<CrosshairTimer>();
		crosshair.cameraTransform = camera;
		crosshair.layerForImpact = ~0;
		return crosshair;
	}

	// Turns the eyes to the centre of the object's collider (given one where the scene has none),
	// or up to the empty sky.
	protected static void LookAt(CrosshairTimer eyes, GameObject target)
	{
		BoxCollider box = target == null ? null : target.GetComponent<BoxCollider>() ?? target.AddComponent<BoxCollider>();
		eyes.cameraTransform.rotation = target == null ? Quaternion.Euler(-90f, 0f, 0f)
			: Quaternion.LookRotation(target.transform.TransformPoint(box.center) - eyes.cameraTransform.position);
	}

	CrosshairTimer eyes;

	// Gazes at the button (or the part of it that is looked at) and presses the select key, as the
	// player does through the crosshair, then looks away.
	protected void Select(GazeButton button, GameObject target = null)
	{
		if (!eyes)
			eyes = Eyes();
		LookAt(eyes, target ?? button.gameObject);
		Frames(3);
		Input.SetKey(KeyCode.Space, true);
		Frames();
		Input.SetKey(KeyCode.Space, false);
		LookAt(eyes, null);
		Frames(2);
	}

	// The phone prefab, with its (hidden) map page, and the spawner that copies it at each opening.
	protected static FishODexSpawner PhoneSpawner()
	{
		GameObject phone = FrameLoop.Prefab("FishODex");
		phone.SetActive(false);
		FishODexSpawner spawner = Make<FishODexSpawner>("Spawner");
		spawner.transform.position = new Vector3(0f, -300f, 0f);
		spawner.fishODex = phone.AddComponent<FishODex>();
		spawner.fishODex.mapContent = Child(phone, "Map");
		spawner.fishODex.mapContent.SetActive(false);
		return spawner;
	}

	// Opens the phone (with a close button) by its spawner and closes it by its close button,
	// through the gaze; gives the spawner.
	protected FishODexSpawner OpenAndClosePhone()
	{
		FishODexSpawner spawner = PhoneSpawner();
		Child(spawner.fishODex.gameObject, "Close").AddComponent<FishODexCloseButton>();
		Select(spawner);
		Select(UnityEngine.Object.FindObjectOfType<FishODexCloseButton>());
		return spawner;
	}

	protected static void Frames(int count = 1, float deltaTime = 1f / 60f)
	{
		FrameLoop.Run(count, deltaTime);
	}
}

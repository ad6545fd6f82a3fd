// Stand-in for the Unity engine (UnityEngine): Component, Behaviour, MonoBehaviour — lifecycle messages found by name, coroutines, Invoke.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>
	/// Components get Awake, OnEnable, OnDisable and OnDestroy by reflection as active state
	/// changes, while the frame loop runs their coroutines and Invokes.
	/// </summary>
	public class MissingReferenceException : Exception { public MissingReferenceException(string message) : base(message) { } }
	public class Component : Object
	{
		internal GameObject go;
		internal bool awoken, live, started, dying;

		// A destroyed component's object can no longer be reached, as in the engine; while its object's
		// tree is being destroyed, the messages of that teardown still reach it.
		public GameObject gameObject { get { return Reach().go; } }
		public Transform transform { get { return Reach().go.transform; } }
		Component Reach() { if (destroyed && (go.destroyed || !go.dying)) throw new MissingReferenceException("The object of type '" + GetType().Name + "' has been destroyed but you are still trying to access it."); return this; }
		/// <summary>
		/// tag, name and the GetComponent calls skip Reach, so they still work on a destroyed
		/// component, where Unity throws MissingReferenceException.
		/// </summary>
		public string tag { get { return go.tag; } set { go.tag = value; } }
		internal override string GetName() { return go != null ? go.name : base.GetName(); }
		internal override void SetName(string v) { if (go != null) go.name = v; else base.SetName(v); }
		internal virtual bool On { get { return true; } }
		internal bool Ready { get { return live && started && !destroyed; } }

		public T GetComponent<T>() { return go.GetComponent<T>(); }
		public T[] GetComponents<T>() { return go.GetComponents<T>(); }
		public T GetComponentInChildren<T>(bool includeInactive = false) { return go.GetComponentInChildren<T>(includeInactive); }
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return go.GetComponentsInChildren<T>(includeInactive); }
		public T GetComponentInParent<T>() { return go.GetComponentInParent<T>(); }

		// Brings Awake/OnEnable/OnDisable in line with the object's active state and the enabled flag.
		internal void Sync()
		{
			if (destroyed) return;
			bool active = go.activeInHierarchy && !dying;
			if (active && !awoken)
			{
				awoken = true;
				Send("Awake");
				active = go.activeInHierarchy && !dying && !destroyed;
			}
			if (!live && active && On)
			{
				live = true;
				Send("OnEnable");
			}
			else if (live && !(active && On))
			{
				live = false;
				Send("OnDisable");
			}
			if (!go.activeInHierarchy && this is MonoBehaviour) ((MonoBehaviour)this).StopAllCoroutines();
		}

		internal override void Kill()
		{
			// Destroy on a Transform is silently ignored here; Unity logs an error that a
			// Transform can't be destroyed.
			if (destroyed || dying || this is Transform) return;
			dying = true;
			Sync();
			Finish();
			go.comps.Remove(this);
		}

		internal void Finish()
		{
			if (destroyed) return;
			if (live) { live = false; Send("OnDisable"); }
			if (awoken) Send("OnDestroy");
			destroyed = true;
			if (this is MonoBehaviour) { ((MonoBehaviour)this).StopAllCoroutines(); MonoBehaviour.invokes.RemoveAll(i => i.owner == this); }
		}

		internal object Send(string message)
		{
			MethodInfo m = Message(GetType(), message);
			// An exception thrown in a message leaves Send and reaches whoever sent it, where
			// Unity logs it and goes on.
			return m == null ? null : m.Invoke(this, BindingFlags.DoNotWrapExceptions, null, null, null);
		}

		static readonly Dictionary<KeyValuePair<Type, string>, MethodInfo> cache = new Dictionary<KeyValuePair<Type, string>, MethodInfo>();
		internal static MethodInfo Message(Type type, string name)
		{
			var key = new KeyValuePair<Type, string>(type, name);
			MethodInfo m;
			if (cache.TryGetValue(key, out m)) return m;
			for (Type t = type; m == null && t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
				m = t.GetMethod(name, BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
			return cache[key] = m;
		}
	}

	public class Behaviour : Component
	{
		internal bool on = true;
		public bool enabled { get { return on; } set { on = value; if (go != null) Sync(); } }
		public bool isActiveAndEnabled { get { return on && go.activeInHierarchy; } }
		internal override bool On { get { return on; } }
	}

	public class MonoBehaviour : Behaviour
	{
		internal static readonly List<Coroutine> running = new List<Coroutine>();
		internal static readonly List<Invocation> invokes = new List<Invocation>();
		internal sealed class Invocation { public MonoBehaviour owner; public string method; public double at, repeat; }

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			if (!go.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
				return null;
			}
			Coroutine c = new Coroutine { owner = this, routine = routine };
			running.Add(c);
			c.Step();
			return c;
		}
		public void StopCoroutine(IEnumerator routine) { foreach (Coroutine c in running.ToArray()) if (c.owner == this && c.routine == routine) c.Stop(); }
		public void StopAllCoroutines() { foreach (Coroutine c in running.ToArray()) if (c.owner == this) c.Stop(); }

		public void Invoke(string methodName, float time) { InvokeRepeating(methodName, time, 0f); }
		public void InvokeRepeating(string methodName, float time, float repeatRate)
		{
			invokes.Add(new Invocation { owner = this, method = methodName, at = Time.t + time, repeat = repeatRate });
		}
		public void CancelInvoke(string methodName) { invokes.RemoveAll(i => i.owner == this && i.method == methodName); }

		// Runs the Invokes that are due (once per frame each); called by the frame loop.
		internal static void RunInvokes()
		{
			foreach (Invocation i in invokes.ToArray())
			{
				if (i.at > Time.t || !invokes.Contains(i)) continue;
				if (i.repeat > 0) i.at += i.repeat; else invokes.Remove(i);
				MethodInfo m = Message(i.owner.GetType(), i.method);
				if (m == null) Debug.LogError("Trying to Invoke method: " + i.owner.GetType().Name + "." + i.method + " couldn't be called.");
				else m.Invoke(i.owner, BindingFlags.DoNotWrapExceptions, null, null, null);
			}
		}
	}
}

// Stand-in for the Unity engine: the frame loop entry (not Unity API) that the host and the tests call.
using System.Collections.Generic;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	public static class FrameLoop
	{
		internal static readonly List<KeyValuePair<Object, double>> pendingDestroy = new List<KeyValuePair<Object, double>>();
		static bool running, quitAsked;

		// True once Quit has sent OnApplicationQuit.
		public static bool HasQuit { get; private set; }

		// Runs frames: a pending scene load, Start, FixedUpdate, Update, coroutines and Invokes, LateUpdate, end-of-frame coroutines, Destroy.
		public static void Run(int frames, float deltaTime = 1f / 60f)
		{
			running = true;
			try
			{
				for (int i = 0; i < frames && !HasQuit; i++)
				{
					SceneManager.LoadPending();
					Time.frameCount++;
					Time.deltaTime = Time.fixedDeltaTime = deltaTime;
					Time.t += deltaTime;
					Time.level += deltaTime;
					foreach (Component c in Live())
						if (c.live && !c.started && !c.destroyed)
						{
							c.started = true;
							object r = c.Send("Start");
							if (r is System.Collections.IEnumerator && c is MonoBehaviour) ((MonoBehaviour)c).StartCoroutine((System.Collections.IEnumerator)r);
						}
					Send("FixedUpdate");
					Send("Update");
					Coroutine.Resume(false);
					MonoBehaviour.RunInvokes();
					Send("LateUpdate");
					Coroutine.Resume(true);
					foreach (KeyValuePair<Object, double> d in pendingDestroy.ToArray())
						if (d.Value <= Time.t) { pendingDestroy.Remove(d); if (d.Key) d.Key.Kill(); }
					if (quitAsked) Quit();
				}
			}
			finally { running = false; }
		}

		static List<Component> Live()
		{
			var r = new List<Component>();
			foreach (GameObject g in GameObject.all.ToArray()) r.AddRange(g.comps);
			return r;
		}
		static void Send(string message)
		{
			foreach (Component c in Live()) if (c.Ready) c.Send(message);
		}

		internal static void RequestQuit() { if (running) quitAsked = true; else Quit(); }

		// Sends OnApplicationQuit to every live component, as the engine does when the application ends.
		public static void Quit()
		{
			quitAsked = false;
			foreach (Component c in Live()) if (c.awoken && !c.destroyed && c.go.activeInHierarchy) c.Send("OnApplicationQuit");
			HasQuit = true;
		}

		// For tests: drops every object (DontDestroyOnLoad ones too) without messages, and resets time, input, scene and PlayerPrefs cache.
		public static void Reset()
		{
			foreach (GameObject g in GameObject.all.ToArray())
			{
				g.destroyed = true;
				foreach (Component c in g.comps) c.destroyed = true;
			}
			GameObject.all.Clear();
			MonoBehaviour.running.Clear();
			MonoBehaviour.invokes.Clear();
			pendingDestroy.Clear();
			quitAsked = HasQuit = false;
			Time.t = Time.level = 0;
			Time.deltaTime = 0;
			Time.fixedDeltaTime = 0.02f;
			Time.frameCount = 0;
			Input.Clear();
			SceneManager.active = "";
			SceneManager.pending = null;
			SceneManager.handle++;
			PlayerPrefs.Clear();
		}

		// A GameObject outside every scene, like a prefab asset: its components get no messages; Instantiate copies it into the scene.
		public static GameObject Prefab(string name) { return new GameObject(name, true); }
	}
}

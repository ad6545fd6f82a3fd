// Stand-in for the Unity engine (UnityEngine.SceneManagement): the active scene; loading one, at the next frame, destroys the old scene's objects (no content is loaded).
using System;

namespace UnityEngine.SceneManagement
{
	public struct Scene
	{
		internal string sceneName;
		public string name { get { return sceneName; } }
	}

	public enum LoadSceneMode { Single, Additive }

	public static class SceneManager
	{
		internal static string active = "";
		internal static int handle;

		public static event Action<Scene, LoadSceneMode> sceneLoaded;

		public static Scene GetActiveScene() { return new Scene { sceneName = active }; }

		// Loads at the next frame, as the engine does: the old scene lives to the end of this one.
		internal static string pending;

		public static void LoadScene(string sceneName) { pending = sceneName; }

		internal static void LoadPending()
		{
			if (pending == null) return;
			string sceneName = pending;
			pending = null;
			foreach (GameObject g in GameObject.all.ToArray())
				if (!g.destroyed && !g.asset && g.scene != -1 && g.transform.parentT == null) g.Kill();
			handle++;
			active = sceneName;
			Time.level = 0;
			if (sceneLoaded != null) sceneLoaded(GetActiveScene(), LoadSceneMode.Single);
		}
	}
}

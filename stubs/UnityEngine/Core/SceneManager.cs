// Stand-in for the Unity engine (UnityEngine.SceneManagement): the active scene; loading one destroys the old scene's objects (no content is loaded).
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

		public static void LoadScene(string sceneName)
		{
			foreach (GameObject g in GameObject.all.ToArray())
				if (!g.destroyed && !g.asset && g.scene != -1 && g.transform.parentT == null) g.Kill();
			handle++;
			active = sceneName;
			Time.level = 0;
			if (sceneLoaded != null) sceneLoaded(GetActiveScene(), LoadSceneMode.Single);
		}
	}
}

using CakewalkIoC.Signal;
using UnityEngine.SceneManagement;

/// <summary>
/// Scene travel. Needs no scene object: the static constructor subscribes the loader, and it runs
/// on first use of a signal. The scene left by a load is kept for LoadPreviousSceneSignal, whose
/// argument is loaded when no scene has been left yet.
/// </summary>
public static class LoadScene
{
	public static Signal<string> LoadSceneSignal = new Signal<string>();
	public static Signal<string> LoadPreviousSceneSignal = new Signal<string>();

	private static string previousScene;

	static LoadScene()
	{
		LoadSceneSignal.AddListener(Load);
		LoadPreviousSceneSignal.AddListener(LoadPrevious);
	}

	private static void Load(string sceneName)
	{
		previousScene = SceneManager.GetActiveScene().name;
		SceneManager.LoadScene(sceneName);
	}

	private static void LoadPrevious(string defaultSceneName)
	{
		Load(string.IsNullOrEmpty(previousScene) ? defaultSceneName : previousScene);
	}
}

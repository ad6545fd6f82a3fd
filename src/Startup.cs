/*
 * Loads the scene named startScene, MainMenu by default, on Start.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class Startup : MonoBehaviour
{
    public string startScene = "MainMenu";

    void Start()
    {
        SceneManager.LoadScene(startScene);
    }
}

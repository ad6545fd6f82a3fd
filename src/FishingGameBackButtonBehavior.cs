/*
 * Handles the back button by going to the "TheDocks01" scene. It returns false when already there,
 * saves the session first unless in "Credits", then dispatches the scene load and returns true.
 */
using UnityEngine;
using CakewalkIoC;
using CakewalkIoC.Injection;

public class FishingGameBackButtonBehavior : MonoBehaviour {

    bool isMainMenuScene;
    bool isInCreditsScene;

    [Dependency] public GameSession GameSession { get; set; }

    void Awake()
    {
        this.Inject();
        // Scene names are read once here, so the handler reflects the scene this object woke in.
        this.isMainMenuScene = UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "TheDocks01";
        this.isInCreditsScene = UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "Credits";
    }

    public bool OnMenuBackButtonHandler() {
        if (this.isMainMenuScene) return false;

        if (!this.isInCreditsScene) {
            this.GameSession.ManuallySaveSession();
        }
        LoadScene.LoadSceneSignal.Dispatch("TheDocks01");
        return true;
    }
}

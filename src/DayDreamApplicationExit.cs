/*
 * Quits the application on Escape unless a back-button behaviour in the scene handles the press.
 */
using UnityEngine;

public class DayDreamApplicationExit : MonoBehaviour 
{
    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape)) 
        {
            FishingGameBackButtonBehavior back = FindObjectOfType<FishingGameBackButtonBehavior>();
            if (back == null || !back.OnMenuBackButtonHandler())
                Application.Quit();
        }
    }

}

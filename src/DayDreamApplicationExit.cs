using UnityEngine;

public class DayDreamApplicationExit : MonoBehaviour 
{
    private void Update()
    {
        // On Android, the back button arrives as KeyCode.Escape.
        if (Input.GetKeyDown(KeyCode.Escape)) 
        {
            Application.Quit();
        }
    }

}

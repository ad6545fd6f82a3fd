/*
 * Broadcasts the active scene's name on the static Enter signal when this object awakes.
 */
using CakewalkIoC.Signal;
using UnityEngine;
using UnityEngine.SceneManagement;

public class EnterGamePlayScene : MonoBehaviour
{
    public static Signal<string> Enter = new Signal<string>();

    void Awake()
    {
        Enter.Dispatch(SceneManager.GetActiveScene().name);
    }
   
}

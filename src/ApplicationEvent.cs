/*
 * Republishes Unity's quit and pause callbacks on static signals, so any class can listen without
 * holding a reference to this component.
 */
using CakewalkIoC.Signal;
using CakewalkIoC.Injection;
using UnityEngine;

/// <summary>
/// expose application events, quit and pause
/// </summary>
public class ApplicationEvent : MonoBehaviour
{
    public static Signal Quit = new Signal();
    public static Signal Pause = new Signal();

    void Awake()
    {
        this.Inject();
    }

    void OnApplicationQuit()
    {
        Quit.Dispatch();
    }

    void OnApplicationPause()
    {
        Pause.Dispatch();
    }
}

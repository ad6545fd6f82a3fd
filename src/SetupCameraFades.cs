using UnityEngine;
using System.Collections;


public class SetupCameraFades : MonoBehaviour
{
    public RGCommon.Fader fader;

    void Start()
    {
        StartCoroutine(SetupFaders());
    }

    IEnumerator SetupFaders()
    {
        var cameras = GetComponentsInChildren<Camera>();
        // Polls every frame until exactly three child cameras exist; with any other count it never
        // proceeds.
        while (cameras.Length != 3)
        {
            // We have not yet enabled the cameras, don't do anything yet.
            yield return null;
            cameras = GetComponentsInChildren<Camera>();
        }

        foreach (var camera in cameras)
        {
            //Don't add a fader to the main camera
            if (camera.tag != "MainCamera")
            {
                //make a copy of the fader attached to the object.
                RGCommon.Fader fade = camera.gameObject.AddComponent<RGCommon.Fader>();

                fade.color = fader.color;
                fade.fadeTime = fader.fadeTime;
                fade.fadeShader = fader.fadeShader;
            }
            
        }
    }
}

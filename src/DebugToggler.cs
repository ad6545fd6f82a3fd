/*
 * Gaze-selectable button that flips an object's active state on each selection, then asks to
 * restart.
 */
using UnityEngine;

[RequireComponent(typeof(BoxCollider))]
public class DebugToggler : GazeButton {
    public GameObject ObjectToToggle;

    public override PostSelectAction OnSelect(GameObject obj)
    {
        ObjectToToggle.SetActive(!ObjectToToggle.activeSelf);
        return PostSelectAction.Restart;
    }
}

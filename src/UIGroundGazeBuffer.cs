/*
 * Gaze target whose IsSelectable always returns false, so it never selects.
 */
using UnityEngine;

public class UIGroundGazeBuffer : GazeButton
{
    public override bool IsSelectable(GameObject obj)
    {
        return false;
    }
}

/*
 * Gaze button that destroys its parent object when selected, then waits for look-away.
 */
using UnityEngine;

public class CloseContentButton : GazeButton
{
    public override PostSelectAction OnSelect(GameObject obj)
    {
        Destroy(transform.parent.gameObject);
        return PostSelectAction.WaitForLookAway;
    }
}

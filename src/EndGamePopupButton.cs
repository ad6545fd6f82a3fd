/*
 * Gaze button used as the popup's OK button. It is selectable only while Selectable is true, and
 * selecting it dispatches the static ClickNotification and waits for the gaze to move away.
 */
using CakewalkIoC.Signal;
using UnityEngine;

public class EndGamePopupButton : GazeButton
{
    public static Signal ClickNotification = new Signal();

    /// <summary>
    /// Defaults to false; EndGamePopup sets it.
    /// </summary>
    public bool Selectable { get; set; }

    public override bool IsSelectable(GameObject obj)
    {
        return Selectable;
    }

    public override PostSelectAction OnSelect(GameObject obj)
    {
        ClickNotification.Dispatch();

        return PostSelectAction.WaitForLookAway;
    }
}

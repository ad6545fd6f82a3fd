/*
 * A gaze button that asks the buy dialog to cancel by dispatching OnCancelButtonClicked on the
 * static BuyItemGUI signal.
 */
using UnityEngine;
using CakewalkIoC.Injection;
using CakewalkIoC.Signal;

public class BuyItemCancelButton : GazeButton
{
    private void Start()
    {
        this.Inject();
    }

    public override PostSelectAction OnSelect(GameObject obj)
    {
        BuyItemGUI.BuyItemGUISignal.Dispatch(BuyItemGUIEventType.OnCancelButtonClicked);
        return PostSelectAction.WaitForLookAway;
    }
}

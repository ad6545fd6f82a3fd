/*
 * Dispatches the shared static click signal and a hover event to the FishODex signal on selection,
 * sets a flag that a delayed call clears one second later, then waits for the gaze to leave.
 */
using UnityEngine;
using UnityEngine.UI;
using CakewalkIoC.Signal;
using CakewalkIoC.Injection;

public class BuyLakeButton : BuyButton {

	public static Signal clickEvent = new Signal ();

	[Dependency]
	public FishODexEvent FishODexSignal { get; set; }

	public override GazeButton.PostSelectAction OnSelect(GameObject obj){
		clickEvent.Dispatch ();
		FishODexSignal.Dispatch (FishODexEventType.ItemHover, gameObject.transform);
		// The flag is set here and cleared 1 s later by a LeanTween delayed call bound to this
		// object.
		disableAfterClick = true;
		LeanTween.delayedCall (gameObject, 1f, () => disableAfterClick = false);
		return GazeButton.PostSelectAction.WaitForLookAway;
	}

}

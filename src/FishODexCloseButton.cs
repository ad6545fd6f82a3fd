/*
 * Selecting this button plays the close sound and then dispatches SelectSignal, which each enabled
 * FishODex answers by closing and destroying itself.
 */
using UnityEngine;
using CakewalkIoC.Signal;

public class FishODexCloseButton : GazeButton {

	public static Signal SelectSignal = new Signal();

	public override PostSelectAction OnSelect(GameObject obj) {
		FishODex.SoundSignal.Dispatch(FishODexSoundEventType.Close);
		SelectSignal.Dispatch();
		return PostSelectAction.WaitForLookAway;
	}
}

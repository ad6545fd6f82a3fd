using CakewalkIoC.Signal;
using UnityEngine;

/// <summary>
/// Page button of the mission log and the Fish-O-Dex grid: the owner sets IsNextButton and pages
/// on SelectSignal.
/// </summary>
public class FlipPageButton : GazeButton
{
	public Signal SelectSignal { get; private set; } = new Signal();

	public bool IsNextButton { get; set; }

	public override PostSelectAction OnSelect(GameObject obj)
	{
		FishODex.SoundSignal.Dispatch(FishODexSoundEventType.Select);
		SelectSignal.Dispatch();
		// Restart lets a held gaze keep turning pages.
		return PostSelectAction.Restart;
	}
}

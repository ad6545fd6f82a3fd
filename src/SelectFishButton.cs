/*
 * Gaze button over a FishGrid. A selected object's parent transform picks the grid item, only
 * caught fish can be selected, and selecting dispatches that fish on ShowFishSignal.
 */
using CakewalkIoC.Injection;
using CakewalkIoC.Signal;
using static FishODex;
using RGCommon;
using UnityEngine;

[RequireComponent(typeof(FishGrid))]
public class SelectFishButton : GazeButton
{
	FishGrid grid;

	/// <summary>
	/// Static, so listeners hear selections from any grid.
	/// </summary>
	public static Signal<FishData> ShowFishSignal = new Signal<FishData>();

	void Start()
	{
		// Dependency injection
		this.Inject();

		grid = GetComponent<FishGrid>();
	}

	public override bool IsSelectable(GameObject obj)
	{
		Transform parent = obj.transform.parent;
		return grid.GetItem(parent).caught;
	}

	public override PostSelectAction OnSelect(GameObject obj)
	{
		SoundSignal.Dispatch(FishODexSoundEventType.Select);
		Transform parent = obj.transform.parent;
		FishData fishAsset = grid.GetItem(parent).fish;

		ShowFishSignal.Dispatch(fishAsset);

		return PostSelectAction.WaitForLookAway;
	}
}

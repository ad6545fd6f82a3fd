using UnityEngine;
using CakewalkIoC.Injection;
using CakewalkIoC.Signal;

/// <summary>
/// A tab of the phone's menu. SelectSignal carries the page to open, whether GoBack may return to
/// the page before, and an item id for the page (a BuyLakeGUI takes it as its mapItemId).
/// </summary>
public class FishODexMenuButton : GazeButton {

	public static Signal<GameObject, bool, string> SelectSignal = new Signal<GameObject, bool, string>();

	[Tooltip("Content to be displayed in view")]
	public GameObject content;

	[Dependency]
	public FishODexEvent FishODexSignal { get; set; }

	public override void OnStartGaze() {
		FishODexSignal.Dispatch(FishODexEventType.ItemHover, transform);
	}

	public override PostSelectAction OnSelect(GameObject obj) {
		FishODexSignal.Dispatch(FishODexEventType.ItemSelect, transform);
		SelectSignal.Dispatch(content, false, null);
		return PostSelectAction.WaitForLookAway;
	}
}

using UnityEngine;
using CakewalkIoC.Injection;
using CakewalkIoC.Signal;

/// <summary>
/// Opens the phone on the page FishODexSpawnSignal names; selecting the spawner opens it on the
/// map. Each opening spawns a fresh copy of the fishODex prefab, so its pages show the current
/// inventory; closing the phone destroys it.
/// </summary>
public class FishODexSpawner : GazeButton {

	public static Signal<FishODexSpawnContent> FishODexSpawnSignal = new Signal<FishODexSpawnContent>();

	[Dependency]
	public FishingRodEvent FishingRodSignal { get; set; }

	public FishODex fishODex;

	private FishODex phone;

	// From a cast until the line is in again, with its fish handed over; the rod takes the phone's
	// closing as a return to aiming.
	private bool lineOut;

	void Start() {
		FishODexSpawnSignal.AddListener(OnSpawnFishODex);
		FishingRodSignal.AddListener(OnFishingRodSignal);
		FishingLine.ReelInDoneSignal.AddListener(OnReelInDone);
		SinkerCasting.CatchFishSignal.AddListener(OnCatchFish);
	}

	void OnDestroy() {
		FishODexSpawnSignal.RemoveListener(OnSpawnFishODex);
		FishingRodSignal.RemoveListener(OnFishingRodSignal);
		FishingLine.ReelInDoneSignal.RemoveListener(OnReelInDone);
		SinkerCasting.CatchFishSignal.RemoveListener(OnCatchFish);
	}

	private void OnFishingRodSignal(FishingRodEventType type) {
		if (type == FishingRodEventType.StartCasting || type == FishingRodEventType.StopCasting)
			lineOut = type == FishingRodEventType.StartCasting;
	}

	// A fish on the line is handed over a moment after the reel-in.
	private void OnReelInDone(bool fishOnHook) {
		lineOut = fishOnHook;
	}

	private void OnCatchFish(Fish fish) {
		lineOut = false;
	}

	private void OnSpawnFishODex(FishODexSpawnContent content) {
		if (phone == null)
			phone = Instantiate(fishODex);
		phone.Open(content);
	}

	/// <summary>
	/// Not selectable while the phone is open or the line is out.
	/// </summary>
	public override bool IsSelectable(GameObject obj) {
		return phone == null && !lineOut;
	}

	public override PostSelectAction OnSelect(GameObject obj) {
		FishODexSpawnSignal.Dispatch(FishODexSpawnContent.Map);
		return PostSelectAction.WaitForLookAway;
	}
}

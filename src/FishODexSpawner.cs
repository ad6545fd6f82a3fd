using UnityEngine;
using CakewalkIoC.Signal;

/// <summary>
/// Opens the phone on the page FishODexSpawnSignal names; selecting the spawner opens it on the
/// map. Each opening spawns a fresh copy of the fishODex prefab, so its pages show the current
/// inventory; closing the phone destroys it.
/// </summary>
public class FishODexSpawner : GazeButton {

	public static Signal<FishODexSpawnContent> FishODexSpawnSignal = new Signal<FishODexSpawnContent>();

	public FishODex fishODex;

	private FishODex phone;

	void Start() {
		FishODexSpawnSignal.AddListener(OnSpawnFishODex);
	}

	void OnDestroy() {
		FishODexSpawnSignal.RemoveListener(OnSpawnFishODex);
	}

	private void OnSpawnFishODex(FishODexSpawnContent content) {
		if (phone == null)
			phone = Instantiate(fishODex);
		phone.Open(content);
	}

	/// <summary>
	/// Not selectable while the phone is open.
	/// </summary>
	public override bool IsSelectable(GameObject obj) {
		return phone == null;
	}

	public override PostSelectAction OnSelect(GameObject obj) {
		FishODexSpawnSignal.Dispatch(FishODexSpawnContent.Map);
		return PostSelectAction.WaitForLookAway;
	}
}

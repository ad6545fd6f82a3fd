using UnityEngine;
using CakewalkIoC.Signal;

/// <summary>
/// Opens the phone on the page FishODexSpawnSignal names; selecting the spawner opens it on the
/// map.
/// </summary>
public class FishODexSpawner : GazeButton {

	public static Signal<FishODexSpawnContent> FishODexSpawnSignal = new Signal<FishODexSpawnContent>();

	public FishODex fishODex;

	void Start() {
		FishODexSpawnSignal.AddListener(OnSpawnFishODex);
	}

	void OnDestroy() {
		FishODexSpawnSignal.RemoveListener(OnSpawnFishODex);
	}

	private void OnSpawnFishODex(FishODexSpawnContent content) {
		fishODex.Open(content);
	}

	/// <summary>
	/// Not selectable while the phone is open.
	/// </summary>
	public override bool IsSelectable(GameObject obj) {
		return !fishODex.gameObject.activeSelf;
	}

	public override PostSelectAction OnSelect(GameObject obj) {
		FishODexSpawnSignal.Dispatch(FishODexSpawnContent.Map);
		return PostSelectAction.WaitForLookAway;
	}
}

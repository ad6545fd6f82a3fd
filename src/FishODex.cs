using System.Collections.Generic;
using UnityEngine;
using CakewalkIoC.Injection;
using CakewalkIoC.Signal;

/// <summary>
/// The phone: shows one content page at a time. The phone prefab and its pages are inactive;
/// FishODexSpawner opens a copy of it, and Close destroys that copy. A page opened as a sub page
/// (FishODexMenuButton.SelectSignal with true, the fish details) is left again with GoBackSignal;
/// a tab clears that history.
/// </summary>
public class FishODex : MonoBehaviour {

	public static Signal<FishODexSoundEventType> SoundSignal = new Signal<FishODexSoundEventType>();
	public static Signal GoBackSignal = new Signal();

	public GameObject mapContent;
	public GameObject missionLogContent;
	public FishDetails fishDetails;

	[Dependency]
	public FishODexEvent FishODexSignal { get; set; }

	[Dependency]
	public UIDisplayEvent UIDisplaySignal { get; set; }

	private GameObject currentContent;
	private Stack<GameObject> history = new Stack<GameObject>();
	private FishData fishToShow;

	void Awake() {
		this.Inject();
	}

	void OnEnable() {
		FishODexMenuButton.SelectSignal.AddListener(ShowContent);
		GoBackSignal.AddListener(GoBack);
		SelectFishButton.ShowFishSignal.AddListener(OnShowFish);
		FishODexCloseButton.SelectSignal.AddListener(Close);
	}

	void OnDisable() {
		FishODexMenuButton.SelectSignal.RemoveListener(ShowContent);
		GoBackSignal.RemoveListener(GoBack);
		SelectFishButton.ShowFishSignal.RemoveListener(OnShowFish);
		FishODexCloseButton.SelectSignal.RemoveListener(Close);
	}

	void Update() {
		// The details page opens a frame after the signal, so the fish grid, which also listens to
		// it, hears it before it is hidden.
		if (fishToShow == null)
			return;
		ShowContent(fishDetails.gameObject, true, null);
		fishDetails.ShowFish(fishToShow);
		fishToShow = null;
	}

	public void Open(FishODexSpawnContent content) {
		if (!gameObject.activeSelf) {
			gameObject.SetActive(true);
			FishODexSignal.Dispatch(FishODexEventType.Open, transform);
			UIDisplaySignal.Dispatch(UIEventType.Display);
		}
		ShowContent(content == FishODexSpawnContent.MissionLog ? missionLogContent : mapContent, false, null);
	}

	public void Close() {
		SetContent(null);
		history.Clear();
		fishToShow = null;
		FishODexSignal.Dispatch(FishODexEventType.Close, transform);
		UIDisplaySignal.Dispatch(UIEventType.Remove);
		Destroy(gameObject);
	}

	private void ShowContent(GameObject content, bool subPage, string itemId) {
		if (content == currentContent)
			return;

		if (!subPage)
			history.Clear();
		else if (currentContent != null)
			history.Push(currentContent);

		// Set before the page is enabled, so its OnEnable or Start reads the new id.
		BuyLakeGUI buyLake = content.GetComponent<BuyLakeGUI>();
		if (buyLake != null && itemId != null)
			buyLake.mapItemId = itemId;

		SetContent(content);
	}

	private void GoBack() {
		if (history.Count == 0)
			return;
		FishODexSignal.Dispatch(FishODexEventType.GoBack, transform);
		SetContent(history.Pop());
	}

	private void OnShowFish(FishData fish) {
		fishToShow = fish;
	}

	private void SetContent(GameObject content) {
		if (currentContent != null)
			currentContent.SetActive(false);
		currentContent = content;
		if (content != null)
			content.SetActive(true);
	}
}

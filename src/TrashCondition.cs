/*
 * Counts trash catches in one scene: each beer can or boot caught while the active scene's name
 * equals RequiredScene adds one. The condition is fulfilled once the count reaches the required
 * number.
 */
using System;
using UnityEngine.SceneManagement;

[Serializable]
public class TrashCondition : QuestCondition {
	public TrashCondition(int requiredProgress, string requiredScene) {
		this.CurrentProgress = 0;
		this.RequiredProgress = requiredProgress;
		RequiredScene = requiredScene;
	}

	public string RequiredScene { get; private set; }
	
	public override void OnCatchFishSignal(Fish fish, Inventory inventory) {
		if(SceneManager.GetActiveScene().name == RequiredScene && FishIsTrash(fish.FishData.fishType))
			this.CurrentProgress++;
	}

	private bool FishIsTrash(FishType fishType) {
		return fishType == FishType.TrashBeercan1 || fishType == FishType.TrashBeercan2 || fishType == FishType.TrashBoot;
	}
}

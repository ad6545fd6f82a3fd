using System;
using UnityEngine.SceneManagement;

[Serializable]
public class FishCondition : QuestCondition {
	private FishStar requiredStar;
	private string requiredScene;

	public FishCondition(FishType fishType, FishStar requiredStar, int requiredProgress, string requiredScene) {
		this.CurrentProgress = 0;
		this.RequiredProgress = requiredProgress;
		this.FishType = fishType;
		this.requiredStar = requiredStar;
		this.requiredScene = requiredScene;
	}

	/// <summary>
	/// FishType.None means any catch counts.
	/// </summary>
	public FishType FishType { get; private set; }

	public override void OnCatchFishSignal(Fish fish, Inventory inventory) {
		// The catch counts if its type matches, its stars reach the required rating and, when a
		// scene is given, it was made in that scene.
		if((FishType == FishType.None || fish.FishData.fishType == FishType)
			&& fish.FishData.GetStarRating(fish.weight) >= requiredStar
			&& (string.IsNullOrEmpty(requiredScene) || SceneManager.GetActiveScene().name == requiredScene))
			this.CurrentProgress++;
	}
}

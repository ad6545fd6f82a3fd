using System;
using System.Collections.Generic;

/// <summary>
/// Fulfilled by a catch after which every quest fish of the registry has a record.
/// </summary>
[Serializable]
public class CatchAllCondition : QuestCondition {
	public CatchAllCondition() {
		this.CurrentProgress = 0;
		this.RequiredProgress = 1;
	}

	public override void OnCatchFishSignal(Fish fish, Inventory inventory) {
		// Quest hears the catch before CatchDisplay records it, so the caught fish counts too.
		List<FishData> questFishes = FishRegistry.Instance.QuestFishes;
		for(int i = 0; i < questFishes.Count; i++) {
			FishType fishType = questFishes[i].fishType;
			if(fishType != fish.FishData.fishType && !inventory.FishRecords.ContainsKey(fishType))
				return;
		}
		this.CurrentProgress = 1;
	}
}

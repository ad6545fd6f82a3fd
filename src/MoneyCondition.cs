using System;

/// <summary>
/// Progress is the balance, including the worth of the catch being reported.
/// </summary>
[Serializable]
public class MoneyCondition : QuestCondition {
	public MoneyCondition(int requiredMoney) {
		this.CurrentProgress = 0;
		this.RequiredProgress = requiredMoney;
	}

	public override void OnCatchFishSignal(Fish fish, Inventory inventory) {
		// Quest hears the catch before CatchDisplay adds the fish's worth to the money.
		this.CurrentProgress = inventory.Money + fish.FishData.worth;
	}
}

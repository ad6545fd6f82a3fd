/*
 * A one-step quest condition: buying bait of the type given to the constructor adds one to
 * progress, toward the required 1.
 */
using System;

[Serializable]
public class BuyBaitCondition : QuestCondition {
	public BuyBaitCondition(BaitType baitType) {
		this.CurrentProgress = 0;
		this.RequiredProgress = 1;
		this.BaitType = baitType;
	}

	public BaitType BaitType { get; private set; }

	public override void OnBuyBait(BaitType baitType) {
		if(baitType == this.BaitType)
			this.CurrentProgress++;
	}
}

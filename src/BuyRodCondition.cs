/*
 * A quest condition needing one purchase of the rod type given at construction; each matching
 * OnBuyRod call adds one to progress.
 */
using System;

[Serializable]
public class BuyRodCondition : QuestCondition {
	private RodType rodType;

	public BuyRodCondition(RodType rodType) {
		this.CurrentProgress = 0;
		this.RequiredProgress = 1;
		this.rodType = rodType;
	}

	public override void OnBuyRod(RodType rodType) {
		if(rodType == this.rodType)
			this.CurrentProgress++;
	}
}

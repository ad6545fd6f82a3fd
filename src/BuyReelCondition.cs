/*
 * A quest condition needing one purchase of the reel type set in the constructor; buying other
 * reels leaves progress unchanged.
 */
using System;

[Serializable]
public class BuyReelCondition : QuestCondition {
	private ReelType reelType;

	public BuyReelCondition(ReelType reelType) {
		this.CurrentProgress = 0;
		this.RequiredProgress = 1;
		this.reelType = reelType;
	}

	public override void OnBuyReel(ReelType reelType) {
		if(reelType == this.reelType)
			this.CurrentProgress++;
	}
}

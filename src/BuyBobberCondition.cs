/*
 * Counts purchases of the bobber type chosen at construction; one matching buy reaches the
 * required progress of 1, and other bobbers are ignored.
 */
using System;

[Serializable]
public class BuyBobberCondition : QuestCondition {
	private BobberType bobberType;

	public BuyBobberCondition(BobberType bobberType) {
		this.CurrentProgress = 0;
		this.RequiredProgress = 1;
		this.bobberType = bobberType;
	}

	public override void OnBuyBobber(BobberType bobberType) {
		if(bobberType == this.bobberType)
			this.CurrentProgress++;
	}
}

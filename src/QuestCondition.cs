/*
 * Base for quest step conditions: each event handler is a no-op that subclasses override to raise
 * CurrentProgress. IsFullfilled compares progress with RequiredProgress, so 2 of 3 is unfulfilled
 * and 3 of 3 is fulfilled.
 */
using System;
using UnityEngine;

[Serializable]
public abstract class QuestCondition {
	public int RequiredProgress { get; protected set; }
	public int CurrentProgress { get; set; }

	public bool IsFullfilled {
		get { return CurrentProgress >= RequiredProgress; }
	}

	protected QuestCondition() {
	}

	public virtual void OnCatchFishSignal(Fish fish, Inventory inventory) {}
	public virtual void OnDialogEnd(string dialogId) {}
	public virtual void OnEnterGamePlayScene(string sceneName) {}
	public virtual void OnBuyRod(RodType rodType) {}
	public virtual void OnBuyBobber(BobberType bobberType) {}
	public virtual void OnBuyReel(ReelType reelType) {}
	public virtual void OnTutorialEnd() {}
	public virtual void OnFishODexClose() {}
	public virtual void OnBuyBait(BaitType baitType){}
}

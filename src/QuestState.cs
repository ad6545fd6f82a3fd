/*
 * Holds one quest step parsed from a CSV row: its id, row number, next id, condition, dialog ids
 * and licence reward.
 */
using System;
using UnityEngine;

[Serializable]
public class QuestState {
	public QuestState(string stateId, int stateNumber, string nextStateId, QuestCondition condition,
		bool hasNotification, string shopKeeper01Dialog, string shopKeeper02Dialog, string chatDialog, Location licenseReward) {
		this.Id = stateId;
		// Row index in the table, used as the numerator in Quest.GetProgress.
		this.StateNumber = stateNumber;
		this.Condition = condition;
		this.HasNotification = hasNotification;
		this.NextStateId = nextStateId;
		this.ShopKeeper01Dialog = shopKeeper01Dialog;
		this.ShopKeeper02Dialog = shopKeeper02Dialog;
		this.ChatDialog = chatDialog;
		this.LicenseReward = licenseReward;
	}

	public string Id { get; private set;}
	public int StateNumber { get; private set; }
	public QuestCondition Condition { get; private set; }
	/// <summary>
	/// Settable, unlike the others, so Quest.InitializeQuest can restore the saved flag; it
	/// overwrites the Condition's progress there as well.
	/// </summary>
	public bool HasNotification { get; set; }
	public string ShopKeeper01Dialog { get; private set; }
	public string ShopKeeper02Dialog { get; private set; }
	public string ChatDialog { get; private set; }
	public Location LicenseReward { get; private set; }
	public string NextStateId { get; private set; }
}

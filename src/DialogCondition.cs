/*
 * Counts the end of the dialog whose id was passed in; one such end reaches the required progress
 * of 1.
 */
using System;

[Serializable]
public class DialogCondition : QuestCondition {
	private string dialogId;

	public DialogCondition(string dialogId) {
		this.CurrentProgress = 0;
		this.RequiredProgress = 1;
		this.dialogId = dialogId;
	}

	public override void OnDialogEnd(string dialogId) {
		if(dialogId == this.dialogId)
			this.CurrentProgress++;
	}
}

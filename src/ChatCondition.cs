/*
 * A quest condition whose progress rises by one when the dialog with the given id ends; the
 * required progress is 1.
 */
using System;

[Serializable]
public class ChatCondition : QuestCondition {
	private string dialogId;

	public ChatCondition(string dialogId) {
		this.CurrentProgress = 0;
		this.RequiredProgress = 1;
		this.dialogId = dialogId;
	}

	public override void OnDialogEnd(string dialogId) {
		if(dialogId == this.dialogId)
			this.CurrentProgress++;
	}
}

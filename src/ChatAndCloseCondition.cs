using System;

/// <summary>
/// Fulfilled when the Fish-O-Dex is closed after the chat dialog has ended.
/// </summary>
[Serializable]
public class ChatAndCloseCondition : QuestCondition {
	private string dialogId;
	private bool chatEnded;

	public ChatAndCloseCondition(string dialogId) {
		this.CurrentProgress = 0;
		this.RequiredProgress = 1;
		this.dialogId = dialogId;
	}

	public override void OnDialogEnd(string dialogId) {
		if(dialogId == this.dialogId)
			chatEnded = true;
	}

	public override void OnFishODexClose() {
		if(chatEnded)
			this.CurrentProgress++;
	}
}

/*
 * A gaze button inside a speech bubble that pulses its scale and advances its parent bubble when
 * selected. It hides itself when the forced-buy tutorial announces a buy-item event.
 */
using UnityEngine;

/// <summary>
/// Continue button for a dialog
/// </summary>
public class ContinueDialogButton : GazeButton
{
	private SpeechBubble speechBubble;

	private Vector3 startScale;

	private float wobbleSpeed = 5;
	private float wobbleMagnitude = 0.1f;

	void Start()
	{
		speechBubble = GetComponentInParent<SpeechBubble>();
		startScale = transform.localScale;
		ForceBuyQuestItem.ForceBuyQuestItemNotification.AddListener(OnTutorialNotification);
	}

	void Update()
	{
		// The scale swings between 0.9 and 1.1 times the start scale, at about 0.8 cycles per
		// second (5 rad/s divided by 2π).
		transform.localScale = startScale * (1 + Mathf.Sin(Time.timeSinceLevelLoad * wobbleSpeed) * wobbleMagnitude);
	}

    public override PostSelectAction OnSelect(GameObject obj)
    {
		speechBubble.Continue();
		return PostSelectAction.WaitForLookAway;
	}

	void OnTutorialNotification(ForceBuyEventType eventType) {
		switch (eventType) {
		case ForceBuyEventType.BuyItem:
            gameObject.SetActive(false);
			break;
		}
	}

	void OnDestroy() {
		ForceBuyQuestItem.ForceBuyQuestItemNotification.RemoveListener(OnTutorialNotification);
	}
}

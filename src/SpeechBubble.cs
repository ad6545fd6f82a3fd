using CakewalkIoC.Injection;
using CakewalkIoC.Signal;
using System;
using UnityEngine;

/// <summary>
/// A class that listens for speech events and displays them in a bubble-like box.
/// This component is attached to the entire character bubble.
/// </summary>
public class SpeechBubble : DialogView
{
	/// <summary>
	/// A unique ID for this character, distinct from their name and internal to the system.
	/// </summary>
	[Tooltip("Unique ID for this character, for internal use, not visible to user")]
	public string characterId;

	private TypewriterText typewriter;
	private GameObject continueButton;

	private void Awake()
	{
		this.Inject();
		typewriter = GetComponentInChildren<TypewriterText>();
		continueButton = RGCommon.Find.ChildByName(this, "SpeechCanvas/ContinueButton");
	}

	/// <summary>
	/// Dependent event to advance text when done with current line.
	/// </summary>
	/// <value>The advance dialog signal.</value>
	[Dependency]
	public DialogAdvanceEvent AdvanceDialogSignal { get; set; }

	[Dependency]
	public Localization localization { get; set; }


	/// <summary>
	/// Response to dialog line and displays the text and speaker's name.
	/// </summary>
	/// <param name="line">Line.</param>
	/// <param name="context">Context.</param>
	public override void Say(Dialog.Line line,  LineContext context)
	{
		if(line.speaker == characterId)
		{
			// The first line of a dialog waits one second before typing; later lines type at once.
			float text_delay = context.isFirst ? 1.0f : 0.0f; // Delay typing out the text until the previous line is done
			string speakerName = localization.GetSpeakerName(line.speaker);
			// When the speaker has no localized name, the "Name: " prefix is left out entirely.
			if(speakerName != String.Empty)
			{
				speakerName += ": ";
			}
			typewriter.ShowText(line.text, speakerName, text_delay);
			SetVisibility(true);
		}
		else
		{
			// A line from another speaker hides this bubble, so only one bubble is shown at a
			// time.
			Clear();
		}
	}

	/// <summary>
	/// Response to an empty line, i.e. when dialogue is over.
	/// </summary>
	public override void Clear()
	{
		SetVisibility(false);
	}

	/// <summary>
	/// Called when the player hits the button, either to wrap up a quick animation or to continue on.
	/// </summary>
	public void Continue()
	{
		// The first press completes the running typewriter animation, and only a second press
		// advances the dialog.
		if(typewriter.IsAnimating)
		{
			typewriter.Finish();
		}
		else
		{
			AdvanceDialogSignal.Dispatch();
		}
	}

	private void SetVisibility(bool visible)
	{
		continueButton.SetActive(visible); // Set button visibility, since it's not a direct child
		// Toggles only the direct children and keeps this object active, so it still receives Say
		// and Clear.
		foreach (Transform obj in transform)
		{
			obj.gameObject.SetActive(visible);
		}
	}
}

using UnityEngine;

/// <summary>
/// A class that listens for speech events and shows its attached GameObject if its associated speaker is the one talking.
/// </summary>
public class ShowWhenSpeaking : DialogView
{
	/// <summary>
	/// The speaker with whom this element is associated.
	/// </summary>
	public string speakerId = "Player";
	
	/// <summary>
	/// Whether this component should be shown when there is no current dialog line.
	/// </summary>
	[Tooltip("Whether this component should be shown when there is no current dialog line")]
	public bool showWhenClear = true;
	
	/// <summary>
	/// Sees what to do when a line says something.
	/// </summary>
	/// <param name="line">Line.</param>
	/// <param name="context">Context.</param>
	public override void Say(Dialog.Line line,  LineContext context)
	{
		// Shown only while its own speaker talks, and hidden for every other speaker's line.
		gameObject.SetActive(line.speaker == speakerId);
	}
	
	/// <summary>
	/// Things to do when no one is speaking.
	/// </summary>
	public override void Clear()
	{
		// With no current line, showWhenClear alone decides visibility.
		gameObject.SetActive(showWhenClear);
	}
}

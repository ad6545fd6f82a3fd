using UnityEngine;

/// <summary>
/// A class that animates the height of a RectTransform as someone speaks.
/// Useful for meters, such as volume.
/// </summary>
public class VolumeBarAnimator : SpeechPlayback.AudioVisualizer {

	/// <summary>
	/// The value is raised to a floating point exponent before rendering.
	/// This allows the meter to express a more natural flow of sound,
	/// which helps when the original sound source has a predominately low volume.
	/// </summary>
	[Tooltip("Expand (>1) or compress (<1) the meter's response")]
	public float expansion = .5f;

	RectTransform rectTransform;
	float originalHeight;

	/// <summary>
	/// Stores the starting height as full scale, then collapses the bar to zero.
	/// </summary>
	void Start()
	{
		rectTransform = GetComponent<RectTransform>();
		originalHeight = rectTransform.rect.height;
		UpdateLoudness(0.0f);
	}

	/// <summary>
	/// The amount the RectTransform should expand in relation to the beginning of dialogue per frame.
	/// </summary>
	/// <param name="loudness">Loudness.</param>
	public override void UpdateLoudness(float loudness)
	{
		// With 0.5, a loudness of 0.25 gives half the original height; a loudness of 0 always
		// gives zero height.
		float newHeight = originalHeight * Mathf.Pow(loudness, expansion);
		rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, newHeight);
	}
}

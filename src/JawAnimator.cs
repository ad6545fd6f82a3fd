/*
 * Maps a loudness value to a jaw rotation about the local x axis, between the closed and opened
 * angles.
 */
using System;
using UnityEngine;

/// <summary>
/// Provides animation of a characters mouth from voice amplitude.
/// </summary>
public class JawAnimator : SpeechPlayback.AudioVisualizer
{
	public Transform jawJoint;

	public float closedAngle = 0f;
	public float openedAngle = 30f;

	[Range(0.0f, 0.99999f)]
	[Tooltip("Subtract this amount from the angle to avoid tiny mouth movements")]
	public float floor = 0.1f;

	[Tooltip("Expand (>1) or compress (<1) the jaw's angle")]
	public float expansion = 0.5f;


	public override void UpdateLoudness(float amount)
	{
		// With floor 0.1, loudness 0.55 becomes 0.45/0.9 = 0.5, then 0.5^0.5 ≈ 0.71 with expansion
		// 0.5, giving about 21 degrees.
		amount = Mathf.Max(amount - floor, 0) / (1 - floor);

		amount = Mathf.Pow(amount, expansion);

		float newAngle = closedAngle + (openedAngle - closedAngle) * amount;
		jawJoint.localRotation = Quaternion.Euler(newAngle, 0, 0);
	}
}

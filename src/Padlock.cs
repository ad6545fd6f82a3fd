/*
 * Gaze button that always appears not selectable and, on gaze start, wiggles and hops toward −z; a
 * flag keeps a new gaze from restarting the animation for 2 s.
 */
using UnityEngine;
using RGCommon;

public class Padlock : GazeButton {

	private bool animationPlaying;
	public float rotation = 12f;
	public float rotDur = 0.1f;
	public int rotPingpong = 2;
	public float jumpZOffset = 50f;
	public float jumpT1 = 0.2f;
	public float jumpT2 = 0.8f;

	public override void OnStartGaze ()
	{
		base.OnStartGaze ();
		if (!animationPlaying) {
			animationPlaying = true;
			// Tilts to +rotation in half the duration, swings to −rotation in ping-pong loops,
			// then returns to zero.
			LeanTween.rotate (gameObject, new Vector3 (0, 0, rotation), rotDur / 2f).setOnComplete (() => {
				LeanTween.rotate (gameObject, new Vector3 (0, 0, -rotation), rotDur).setLoopPingPong (rotPingpong).setEase(LeanTweenType.easeInOutCubic).setOnComplete(() => LeanTween.rotate (gameObject, Vector3.zero, rotDur / 2f));
			})
			;

			float locZ = gameObject.transform.localPosition.z;
			float jumpZ = locZ - jumpZOffset;
			// With the defaults the hop goes 50 units out in 0.2 s and springs back in 0.8 s,
			// inside the 2 s lock.
			LeanTween.moveLocalZ (gameObject, jumpZ, jumpT1).setEase (LeanTweenType.easeInQuad).setOnComplete (() => {
				LeanTween.moveLocalZ (gameObject, locZ, jumpT2).setEase (LeanTweenType.easeSpring);
			});

			LeanTween.delayedCall (gameObject, 2f, () => {
					animationPlaying = false;
			});
		}
	}

	void OnDestroy(){
		LeanTween.cancel (gameObject);
	}

	public override bool FakeShowAsNotSelectable ()
	{
		return true;
	}

}

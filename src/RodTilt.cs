/*
 * Tilts the rod's parent transform back while a fish is reeled in, and eases it back afterwards.
 * Rod and tension-meter signals start eased coroutines, stopping any running one first so only one
 * tilt acts at a time. During the tilt-in, the target is recomputed each frame about an axis at
 * right angles to both the line and the rod's forward, so the tilt follows where the line points.
 */
using CakewalkIoC.Injection;
using RGCommon;
using System.Collections;
using UnityEngine;

public class RodTilt : MonoBehaviour
{
	public SpringJoint spring;
	private Transform rodHolder;
	private Quaternion localStartRotation;
	private Quaternion tiltTargetRotation;

	[Tooltip("The amount of tilt when reeling in a fish.")]
	public float reelinTilt = -20f;
    [Tooltip("The time it takes to tilt when reeling in a fish.")]
    public float reelInTiltTime = 1f;
    [Tooltip("The time it takes to move the rod back in position.")]
    public float moveBackTime = 0.3f;

	[Dependency]
	public FishingRodEvent FishingRodSignal { get; set; }

	void Start ()
	{
		this.Inject();

		FishingRodSignal.AddListener(OnFishingRodSignal);
	    TensionMeter.TensionMeterSignal.AddListener(OnTensionMeterSignal);

		rodHolder = transform.parent;
		// The rest rotation is a fixed 15 degrees about X, whatever rotation the holder had in the
		// scene.
		localStartRotation = Quaternion.Euler(15f, 0,0);
		// This first target tilts about the holder's right axis; Tilt replaces it every frame.
		tiltTargetRotation = localStartRotation * Quaternion.AngleAxis(reelinTilt, Vector3.right);
	}

    private void OnTensionMeterSignal(TensionMeter.TensionMeterEventType type)
    {
        switch (type)
        {
            case TensionMeter.TensionMeterEventType.Full:
                // Full tension sends the rod back even in the middle of a reel-in tilt.
                StopAllCoroutines();
                StartCoroutine(TiltToStartRotation(moveBackTime));
                break;
        }
    }

    private void OnFishingRodSignal(FishingRodEventType type)
    {
        // Every rod event stops the current tilt, even event types with no case below, which leave
        // the rod where it is.
        StopAllCoroutines();

        switch (type)
        {
            case FishingRodEventType.StartReelInWithFish:
                StartCoroutine(Tilt(reelinTilt, reelInTiltTime));
                break;

            case FishingRodEventType.StopReelIn:
                StartCoroutine(TiltToStartRotation(moveBackTime));
                break;
        }
    }

	private IEnumerator Tilt(float angle, float time)
	{
		// Starts from the holder's current rotation, so an interrupted return carries on without a
		// jump.
		Quaternion startRotation = rodHolder.localRotation;

		float startTime = Time.time;
		float progress = 0f;
		while (Interpolation.ProgressOverTime(startTime, time, ref progress))
		{
			UpdateTargetRotation();

			float smoothProgress = Interpolation.EaseInEaseOut(progress, 3);
			rodHolder.localRotation = Quaternion.Lerp(startRotation, tiltTargetRotation, smoothProgress);
			yield return null;
		}
	}

	private IEnumerator TiltToStartRotation(float time)
	{
		Quaternion currentRotation = rodHolder.localRotation;

		float startTime = Time.time;
		float progress = 0f;
		while (Interpolation.ProgressOverTime(startTime, time, ref progress))
		{
			float smoothProgress = Interpolation.EaseInEaseOut(progress, 3);
			rodHolder.localRotation = Quaternion.Lerp(currentRotation, localStartRotation, smoothProgress);
			yield return null;
		}
	}

    private void UpdateTargetRotation()
    {
        Vector3 springEndPos = rodHolder.InverseTransformPoint(spring.transform.position);
        Vector3 lineEndPos = rodHolder.InverseTransformPoint(spring.connectedBody.transform.position);

        Vector3 rodVector = lineEndPos - springEndPos;
        // The cross product gives an axis perpendicular to both the line and the rod's forward,
        // both expressed in holder space.
        Vector3 rotationAxis = Vector3.Cross(rodVector, rodHolder.InverseTransformDirection(transform.forward));

        // The tilt uses reelinTilt as its angle.
        tiltTargetRotation = localStartRotation * Quaternion.AngleAxis(reelinTilt, rotationAxis);
    }

	void OnDestroy()
	{
		FishingRodSignal.RemoveListener(OnFishingRodSignal);
	    TensionMeter.TensionMeterSignal.RemoveListener(OnTensionMeterSignal);
	}

}

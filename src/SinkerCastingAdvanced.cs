/*
 * Replaces the automatic swing with a cast the player drives. A KeyDown while aiming enters
 * PreCasting, FixedUpdate waits for the rod to pass chargeAngle and then samples its angular speed
 * into a rolling window, and KeyUp either casts or aborts. CastBait accepts the release only if
 * the averaged speed beats minCastSpeed. It then grades the release angle against
 * optimalCastingInterval, sending a hint and marking the cast failed when the angle falls outside.
 * A failed cast makes GetRodDistansMultiplier size the throw for a fixed short distance instead of
 * the marker, and the base ThrowBobber performs the throw.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SinkerCastingAdvanced : SinkerCasting
{
	[Tooltip("Angle to water that the rod needs to be pulled back")]
	public float chargeAngle = 80f;
    public float hookAngle = 15f;

    [Tooltip("interval for the optimal casting angle, min and max")]
	public Vector2 optimalCastingInterval = new Vector2(10f, 70f);

	[Range(0, 4f)]
	public float minCastSpeed = 0.5f;
	/// <summary>
	/// Number of most recent speed samples kept for the average.
	/// </summary>
	public int avrageCount;
	/// <summary>
	/// Throw distance for failed casts, measured from the camera's position on the water.
	/// </summary>
	public float minCastDistans = 3f;

	private float currentSpeed;
	/// <summary>
	/// rodHolder.forward at the previous speed sample.
	/// </summary>
	private Vector3 oldAngle;
	private Queue<float> speedQueue = new Queue<float>();
    private Vector3 castingDirection = Vector3.forward;

	private float angleMultiplier;
	private bool charged;
	private bool failedCast;

	override protected void Start()
	{
		base.Start();
		// Base Start switched lerpRotation on; this class turns it off again.
		rodRotator.lerpRotation = false;

	}
    void FixedUpdate()
	{
        float castingAngle = 0;
        switch (currentState) {
			case FishingState.PreCasting:
				castingAngle = CastingAngle();

				if (!charged)
				{
					// The rod must first pass chargeAngle before any speed is sampled, so a swing
					// that was not pulled back builds no speed. Sampling starts afresh from here.
					if (castingAngle > chargeAngle)
					{
						charged = true;
						speedQueue.Clear();
						oldAngle = rodHolder.forward;
					}
				} else
				{
                    CalculateThrowSpeed();
                }
                break;
            default:
                break;
        }

	}

    private void Update()
    {
		// A controller recenter during PreCasting drops the charge and goes back to aiming, with the
		// abort sound and the dangling line.
		if (GvrController.Recentered && currentState == FishingState.PreCasting) {

            currentState = FishingState.Aiming;
            charged = false;
            FishingRodSoundSignal.Dispatch(FishingRodSoundEventType.AbortCasting);
            FishingRodSignal.Dispatch(FishingRodEventType.StopCasting);
            rodTipSpringJoint.spring = lineStrengthWhileDangling;
        }
    }

    protected override void OnInput(InputType type)
	{
		if (interactingWithUI || disabledByTutorial) {
			return;
		}

		switch (currentState) {
			case FishingState.Aiming:
				{
					if (!baitAttached) {
						RGCommon.Find.ComponentOnGameObject<Hook>(hook).AttachToBobber();
						baitAttached = true;
						ReenableBaitNotification.Dispatch();
					} else if (type == InputType.KeyDown && aimInsideBounds) {
						EnterPreCast();
					}
					break;
				}
			case FishingState.PreCasting:
				// KeyUp releases: a charged rod casts and an uncharged one aborts; other inputs in
				// PreCasting are ignored.
				if (type == InputType.KeyUp && charged) {
					CastBait();
				} else if(type == InputType.KeyUp) {
					AbortCast();
				}

				break;
			default:
				// Remaining states use the base handling, including reel-in input while InWater.
				base.OnInput(type);
				break;
		}
	}

	private void EnterPreCast()
	{
		currentState = FishingState.PreCasting;
        FishingRodSoundSignal.Dispatch(FishingRodSoundEventType.StartPreCasting);

        // Each press needs a fresh pull-back past chargeAngle before speed counts.
        charged = false;

        FishingRodSignal.Dispatch(FishingRodEventType.StartCasting);

        rodTipSpringJoint.spring = lineStrengthWhileSwinging;
    }

    private void AbortCast()
    {
        charged = false;
		// Returning to Aiming lets the marker follow the rod again; the spring goes to dangling
		// strength.
		currentState = FishingState.Aiming;
        FishingRodSoundSignal.Dispatch(FishingRodSoundEventType.AbortCasting);


        if (Quest.IsInBeachTutorialState()) {
            tracking.TrackCastingEvent("AbortThrow", Quest.CurrentState, action_was_hint_used: true);
        }

        FishingRodSignal.Dispatch(FishingRodEventType.StopCasting);

        rodTipSpringJoint.spring = lineStrengthWhileDangling;
    }

	private void CastBait()
	{
		// Casting is set first; the abort path below sets Aiming again.
		currentState = FishingState.Casting;
		failedCast = false;
        float angle = CastingAngle();
        int speedVerified = GetAvrageSpeed() > minCastSpeed ? 1 : 0;

        // A swing that is too slow, or an angle under -90, aborts; an empty sample queue averages
        // to NaN, which fails the speed test.
        if (speedVerified == 0 || angle < -90f) {
			AbortCast();
			return;
		}

        // With the default 10 to 70 interval, 5 degrees is too late, 80 is too early and 40 is
        // good; either miss sets failedCast for the distance calculation.
        if (angle < optimalCastingInterval.x) {
            failedCast = true;
            FishBehavior.BobberHintSignal.Dispatch(BobberHintType.castTooLate);
            if (Quest.IsInBeachTutorialState()) {
                tracking.TrackCastingEvent("MediocreThrow", Quest.CurrentState, true, "CastTooLate");
            }
        } else if (angle > optimalCastingInterval.y) {
            FishBehavior.BobberHintSignal.Dispatch(BobberHintType.castTooEarly);
            if (Quest.IsInBeachTutorialState())
            {
                tracking.TrackCastingEvent("MediocreThrow", Quest.CurrentState, true, "CastTooEarly");
            }
            failedCast = true;
        }
        FishingRodSoundSignal.Dispatch(FishingRodSoundEventType.ReleaseLineAdvanded);

        if (Quest.IsInBeachTutorialState() && !failedCast)
        {
			tracking.TrackCastingEvent("CastSuccessful", Quest.CurrentState, action_was_hint_used: true);
		}
        // Unlike the base Cast there is no swing coroutine and the rotator is not disabled; the
        // bobber is thrown at once from the current pose.
        ThrowBobber();
    }


    private void CalculateThrowSpeed()
	{
        var forward = rodHolder.forward;
        float dot = Vector3.Dot(forward, oldAngle);
		// Clamping keeps rounding error from pushing the dot product outside the domain of Acos.
		dot = Mathf.Min(1, dot);
		dot = Mathf.Max(-1, dot);

        // Angle moved since the last fixed step, divided by the step, gives speed: 0.02 rad over a
        // 0.02 s step is 1. The sign follows whether the previous forward lies on the rod's up
        // side.
        currentSpeed = Mathf.Acos(dot) / Time.fixedDeltaTime * Mathf.Sign(Vector3.Dot(rodHolder.up, oldAngle));
		speedQueue.Enqueue(currentSpeed);

		// The oldest sample drops once more than avrageCount are held.
		if (speedQueue.Count > avrageCount) {
			speedQueue.Dequeue();
		}

		oldAngle = forward;
    }

	private float GetAvrageSpeed()
	{
		float avrage = 0;
		foreach (var item in speedQueue){
			avrage += item;
		}
		return avrage / speedQueue.Count;
	}

    private float CastingAngle()
    {
		// Degrees between the rod's forward and the horizontal direction to the marker, positive
		// when the rod points up, so the result spans -180 to 180.
		float angle = 0f;
        Vector3 angleToAimMarker = aimMarker.transform.position - rodHolder.position;
        angleToAimMarker = new Vector3(angleToAimMarker.x, 0, angleToAimMarker.z);
        castingDirection = rodHolder.forward;
        angle = Vector3.Angle(castingDirection, angleToAimMarker);

		angle *= Mathf.Sign(castingDirection.y);
        return angle;
    }

	protected override float GetRodDistansMultiplier()
	{
        Vector3 position = Vector3.zero;

        // A failed cast aims at a point minCastDistans from the camera on the water, along the
        // direction from the bobber to the camera, instead of at the marker.
        if (failedCast) {
            Vector3 cameraPosOnWater = new Vector3(mainCamera.transform.position.x, 0, mainCamera.transform.position.z);
            Vector3 cameraToBobber = cameraPosOnWater - hook.bobber.transform.position;
            Vector3 cameraToBobberOnWater = new Vector3(cameraToBobber.x, 0, cameraToBobber.z).normalized;
            cameraToBobberOnWater *= minCastDistans;
            position = cameraPosOnWater + cameraToBobberOnWater;
            Debug.DrawLine(cameraPosOnWater, position, Color.red, 100);
        } else {
            position = aimMarker.transform.position;
        }

        // Same 0.2 scaling of horizontal distance as the base version.
        var vectorToTraget = position - hook.bobber.transform.position;
		Vector3 lineDistans = new Vector3(vectorToTraget.x, 0, vectorToTraget.z);
		float distanceValue = lineDistans.magnitude;
		float multiplier = distanceValue * 0.2f;

		return multiplier;
	}
}

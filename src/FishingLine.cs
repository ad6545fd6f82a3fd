/*
 * Pulls the bobber back to the rod tip through the rod tip's SpringJoint, driven by rod events.
 * ReleaseLine lets the line out, and a reel-in start sets ReelingIn. FixedUpdate then ramps up a
 * pull force and shortens the joint as the bobber nears. Close to the tip or player it raises
 * StartAutoReelIn itself, which returns through OnFishingRodSignal as ReelingInAuto. The reel-in
 * ends within finishReelInDistance or after reelInTime of automatic pull, and ReelInDoneSignal
 * reports whether a fish was hooked. Button input records the controller direction so moving the
 * controller can let line back out.
 */
using CakewalkIoC.Injection;
using CakewalkIoC.Signal;
using UnityEngine;

public class FishingLine : MonoBehaviour
{
    public static Signal<bool> ReelInDoneSignal = new Signal<bool>();

    [Tooltip("The hook script attached to the bobber.")]
    public Hook hook;

    public Transform playerTranform;
    public GameObject bobber;
    public float fishingLineLength = 1000f;
	public float reeledInLength = 0.15f;
	public float finishReelInDistance = 0.25f;
	public float reelInForceWithFish = 15f;
	public float reelInForceWithoutFish = 2f;
	public float reelInSpeedup = 0.1f;
	public float reelInSlowdown = 0.1f;
    public float autoReelInDistance = 2.0f;
    public float autoReelinDistancePlayer = 2.0f;
    public float reelInTime = 1f;

    private Vector3 ControllerDirectionOnPress = Vector3.forward;
	private Transform rodTip;
	private SpringJoint fishingLineJoint;
	private float currentReelInForce = 0;
	private bool isFishing;
	private float timer = 0;

    private bool controllerButtonDown;

    private enum State
    {
        Fixed,
        Free,
        ReelingIn,
        ReelingInAuto,
    }

	private State state = State.Fixed;

	[Dependency]
	public FishingRodEvent FishingRodSignal { get; set; }

	void Start()
	{
		this.Inject();
		fishingLineJoint = GetComponent<SpringJoint>();
		fishingLineJoint.maxDistance = reeledInLength;
		rodTip = transform;
        InputManager.InputSignal.AddListener(GetButtonDown);
		FishingRodSignal.AddListener(OnFishingRodSignal);

		state = State.Fixed;
	}

	void FixedUpdate()
	{
		// Both distances are measured in the horizontal plane only, ignoring height.
		float distanceToBobber = Vector3.Distance(new Vector3(bobber.transform.position.x, 0, bobber.transform.position.z), new Vector3(rodTip.position.x, 0, rodTip.position.z));
		float distanceToPlayer = Vector3.Distance(new Vector3(bobber.transform.position.x, 0, bobber.transform.position.z), new Vector3(playerTranform.position.x, 0, playerTranform.position.z));
		if (isFishing)
		{
			if (distanceToBobber < autoReelInDistance || distanceToPlayer < autoReelinDistancePlayer)
			{
				// The state check stops the event from being raised again on each physics step
				// once the automatic pull is running.
				if (state != State.ReelingInAuto)
				{
					FishingRodSignal.Dispatch(FishingRodEventType.StartAutoReelIn);
				}
            }
        }

		if (state == State.Free || state == State.Fixed)
			return;

		float reelInForce = hook.HookedFish != null ? reelInForceWithFish : reelInForceWithoutFish;

		// move the tip to the bobber in small steps
		if (state == State.ReelingIn || state == State.ReelingInAuto)
		{
			// The force climbs by reelInSpeedup each physics step up to the cap; at 0.1 per step
			// it reaches 15 with a fish after 150 steps.
			currentReelInForce = Mathf.Min(reelInForce, currentReelInForce + reelInSpeedup);
		}
		else
		{
			currentReelInForce = Mathf.Max(0f, currentReelInForce - reelInSlowdown);
		}

		Vector3 forceVec = transform.position - bobber.transform.position;
		forceVec.y = 0;

        if (distanceToBobber < autoReelInDistance || distanceToPlayer < autoReelinDistancePlayer)
        {
            // Close in, the pull also includes height and the joint anchors, so the bobber is
            // lifted toward the tip rather than dragged flat.
            forceVec = rodTip.position + fishingLineJoint.anchor - (bobber.transform.position + fishingLineJoint.connectedAnchor);
        }

        float forceSqrMagnitude = forceVec.sqrMagnitude;

		if(state == State.ReelingInAuto)
        {
			timer += Time.deltaTime;
        }

		Rigidbody bobberRigidbody = bobber.GetComponent<Rigidbody>();
		// The distance is compared squared to avoid a square root; with 0.25 the limit is 0.0625.
		// The timer advances only during the automatic pull, so a manual reel-in ends on distance
		// alone.
		if (forceSqrMagnitude > finishReelInDistance * finishReelInDistance && timer < reelInTime)
        {
			float distance = Mathf.Sqrt(forceSqrMagnitude);
			// The joint length follows the bobber inward, but the controller offset lets it grow.
			// With maxDistance 5, distance 5.3 and offset 0.5, 4.8 < 5, so the length becomes 5.3;
			// with no offset it stays 5.
			if (distance - GetDistanceOffset() < fishingLineJoint.maxDistance)
			{
				fishingLineJoint.maxDistance = distance;
			}
			bobberRigidbody.AddForce(forceVec / distance * currentReelInForce);
		}
		else
		{
			fishingLineJoint.maxDistance = reeledInLength;

			if (state == State.ReelingIn || state == State.ReelingInAuto)
			{
				state = State.Fixed;

				bool fishOnHook = hook.HookedFish != null;
				ReelInDoneSignal.Dispatch(fishOnHook);

				isFishing = false;
				timer = 0f;
			}
		}
	}

	private void OnFishingRodSignal(FishingRodEventType type)
	{
		switch (type)
		{
			case FishingRodEventType.ReleaseLine:
				fishingLineJoint.maxDistance = fishingLineLength;
				state = State.Free;
				break;

			case FishingRodEventType.StartReelInWithoutFish:
			case FishingRodEventType.StartReelInWithFish:
				state = State.ReelingIn;
				isFishing = true;
				break;

			case FishingRodEventType.StartAutoReelIn:
				state = State.ReelingInAuto;
				timer = 0f; // resetting the timer the moment it is pressed
				break;
			case FishingRodEventType.StopReelIn:				
				
				// Releasing the button cannot interrupt the automatic pull; in any other state the
				// line is let out to full length.
				if (state != State.ReelingInAuto)
				{
					fishingLineJoint.maxDistance = fishingLineLength;
					state = State.Free;
				}	

				break;
		}
	}

    private void GetButtonDown(InputType type)
    {
        switch (type)
        {
            case InputType.KeyDown:
                    controllerButtonDown = true;
                    ControllerDirectionOnPress = GvrController.Orientation * Vector3.forward;
                    break;

            case InputType.KeyHold:
                break;

            case InputType.KeyUp:
                    controllerButtonDown = false;
                    break;

            default:
                break;
        }
    }

    private float GetDistanceOffset()
    {
        float distanceOffset = 0;

        // moving the controller forward while pressing the reelIn button will result in a slower retrieval
        if (controllerButtonDown == true && state != State.Fixed && state != State.Free)
        {
            Vector3 currentControllerDirection = GvrController.Orientation * Vector3.forward;

            float lineDistance = transform.localPosition.magnitude;
            // The offset is the chord between the direction at press and the current direction,
            // scaled by the local position length; directions 60 degrees apart with length 1 give
            // 1.
            Vector3 controllerDifference = currentControllerDirection * lineDistance - ControllerDirectionOnPress * lineDistance;

            distanceOffset = controllerDifference.magnitude;
        }

        return distanceOffset;
    }

    void OnDestroy()
	{
		FishingRodSignal.RemoveListener(OnFishingRodSignal);
        InputManager.InputSignal.RemoveListener(GetButtonDown);
    }
}

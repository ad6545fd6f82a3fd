/*
 * Adds extra bend to a sibling RodBend on top of its spring bend, driven by fish and reeling
 * events. Fish signals start coroutines that animate fishActivityBend, and rod signals set a
 * target reeling bend that Update eases currentReelingBend toward. Each frame Update adds the two
 * into one amount. It splits that amount between vertical and horizontal bend by the offset
 * between the rod spring and the line body it connects to, and scales it by how far that offset
 * points away from the holder's forward. Listeners are added in Start and removed in OnDestroy.
 */
using CakewalkIoC.Injection;
using UnityEngine;
using System.Collections;

[RequireComponent (typeof(RodBend))]
public class AdditionalRodBend : MonoBehaviour {

    [Dependency]
    public FishingRodEvent FishingRodSignal { get; set; }

    public Transform firstJoint;
    
    public float nibbleBendAmount = 10;
    public float nibbleLength = 0.2f;
    public float hookBendAmount = 30;
    public float hookLength = 0.2f;
    public float captureBendAmount = 40;
    public float captureBendTime = 0.2f;
    public float reelInWithFishAmount = 10;
    public float reelInWithoutFishAmount = 5;
    public float straightenRodTime = 0.5f;

    public float maxBendAtAngle = 70f;  // Once the springs are above this angle in regards to the fishing rod the bend does max effect.
    
    RodBend rodBend;
    GameObject rodHolder;

    float fishActivityBend = 0;
    float wantedReelingBend = 0;
    float currentReelingBend = 0;
    float currentReelingBendSpeed;

    [Tooltip("How quickly the rod bends when reeling in")]
    public float reelInBendTime = 0.05f;

    [Tooltip("How quickly the rod bends back to normal when not reeling in anymore")]
    public float reelInBendBackTime = 0.15f;

	// Use this for initialization
	void Start ()
	{
	    // Injection must come before FishingRodSignal is used as a listener target below.
	    this.Inject();
        FishBehavior.FishSignal.AddListener(OnFishSignal);
	    FishingRodSignal.AddListener(OnFishingRodSignal);
	    FishingLine.ReelInDoneSignal.AddListener(OnReelInDoneSignal);

	    rodBend = GetComponent<RodBend>();
        // The holder's forward is the reference direction for the bend angle in Update.
        rodHolder = GetComponentInParent<RodHolder>().gameObject;
	}
	
	// Update is called once per frame
	void Update ()
	{
	    // Calculate the longitudinal and lateral speed of the springs.
        var jointSpringPos = rodBend.firstJoint.InverseTransformPoint(rodBend.spring.transform.position);
	    var line = rodBend.spring.connectedBody.transform;
	    var lineSpringPos = rodBend.firstJoint.InverseTransformPoint(line.position);
	    // This is a position difference in firstJoint local space, not a velocity.
	    var springsSpeed = lineSpringPos - jointSpringPos;
        // If the two points coincide there is no direction to bend toward and the divisor below
        // would be zero, so both bends are cleared instead.
        if (jointSpringPos == lineSpringPos)
	    {
            rodBend.additionalHorizontalBend = 0;
            rodBend.additionalVerticalBend = 0;
	        return;
	    }

        var angle = Vector3.Angle(rodHolder.transform.forward, rodBend.firstJoint.TransformDirection(springsSpeed));
        // Example: an angle of 35 with maxBendAtAngle 70 gives 0.5; any angle of 70 or more is
        // clamped to 1.
        var angleFactor = Mathf.Min(angle / maxBendAtAngle, 1);
	    var verticalVelocity = Mathf.Abs(springsSpeed.z);
        var horizontalVelocity = Mathf.Abs(springsSpeed.y);

	    // A rising bend eases in over reelInBendTime, and a relaxing bend eases back over the
	    // slower reelInBendBackTime.
	    var reelSpeed = currentReelingBend < wantedReelingBend ? reelInBendTime : reelInBendBackTime;
        currentReelingBend = Mathf.SmoothDamp(currentReelingBend, wantedReelingBend, ref currentReelingBendSpeed, reelSpeed);
        
        // The two shares have absolute values that add to 1. Example: y 0.3, z 0.1 gives a sum of
        // 0.4, so with total bend 10 and angleFactor 1 the vertical bend is -7.5 and the
        // horizontal bend is 2.5.
        rodBend.additionalVerticalBend = ((fishActivityBend + currentReelingBend) * -(springsSpeed.y / (verticalVelocity + horizontalVelocity)) * angleFactor);
        rodBend.additionalHorizontalBend = ((fishActivityBend + currentReelingBend) * (springsSpeed.z / (verticalVelocity + horizontalVelocity)) * angleFactor);
	}

    void OnFishSignal(FishEventType type, Fish fish)
    {
    switch (type)
    {
        case FishEventType.Nibble:
            StartCoroutine(BendAndStraighten(nibbleBendAmount, nibbleLength));
            break;
        // Hook and CaptureBegin bend without straightening afterwards, so the bend holds until a
        // later Straighten.
        case FishEventType.Hook:
            StartCoroutine(Bend(hookBendAmount, hookLength));
            break;
        case FishEventType.MoveAwayFromSinker:
            StartCoroutine(Straighten(0.2f));
            break;
        case FishEventType.CaptureBegin:
            StartCoroutine(Bend(captureBendAmount, captureBendTime));
            break;
        default :
            break;
    }
        
    }

    void OnFishingRodSignal(FishingRodEventType type)
    {
        switch (type)
        {
            case FishingRodEventType.StartReelInWithFish:
                wantedReelingBend = reelInWithFishAmount;
                break;
            case FishingRodEventType.StartReelInWithoutFish:
                wantedReelingBend = reelInWithoutFishAmount;
                break;
            case FishingRodEventType.StopReelIn:
                wantedReelingBend = 0;
                break;
            // Auto reel-in relaxes only the fish bend; the reeling bend follows its own target.
            case FishingRodEventType.StartAutoReelIn:
                StartCoroutine(Straighten(straightenRodTime));
                break;
            default:
                break;
        }
    }
   
    /// <summary>
    /// Only the reeling target is cleared here; fishActivityBend keeps whatever value it has.
    /// </summary>
    void OnReelInDoneSignal(bool fishOnHook)
    {
        wantedReelingBend = 0;
    }

    IEnumerator BendAndStraighten(float amount, float time)
    {
        var startTime = Time.time;
        var progress = 0f;
        while (RGCommon.Interpolation.ProgressOverTime(startTime, time, ref progress))
        {
            // A half sine pulse: at progress 0.5 the bend is the full amount, and at 0 and 1 it is
            // zero.
            fishActivityBend = Mathf.Sin(progress*Mathf.PI) * amount;
            yield return null;
        }
    }

    IEnumerator Bend(float amount, float time)
    {
        var startTime = Time.time;
        var progress = 0f;
        while (RGCommon.Interpolation.ProgressOverTime(startTime, time,ref progress))
        {
            // A quarter sine: at progress 1 the bend reaches the full amount and stays there after
            // the loop ends.
            fishActivityBend = Mathf.Sin(progress*Mathf.PI/2) * amount;
            yield return null;
        }
    }

    IEnumerator Straighten(float time)
    {
        var startTime = Time.time;
        var progress = 0f;
	    var startBend = fishActivityBend;
        while (RGCommon.Interpolation.ProgressOverTime(startTime, time, ref progress))
        {
            // Mathf.Sin(PI/2) is 1, so this is a straight line down from the starting bend.
            // Example: a start of 30 at progress 0.25 gives 22.5.
            fishActivityBend = startBend * (Mathf.Sin(Mathf.PI / 2) - progress);
            yield return null;
        }
    }

    void OnDestroy()
    {
        FishBehavior.FishSignal.RemoveListener(OnFishSignal);
        FishingRodSignal.RemoveListener(OnFishingRodSignal);
        FishingLine.ReelInDoneSignal.RemoveListener(OnReelInDoneSignal);
    }
}

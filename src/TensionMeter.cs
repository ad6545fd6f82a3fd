/*
 * Drives a rod tension meter: each frame the tension eases toward a target, and the bar, glow and
 * bobber pin follow it. Fish signals set the target, full while struggling and lower while
 * fatigued, and fishing-rod signals switch tension on or off and choose fill or decay time.
 * Crossing creekLimit dispatches start and stop creaking events, and passing maxTension dispatches
 * Full and resets tension to zero. Fish must be set before Start and Reel before the first Update,
 * since neither is injected.
 */
using UnityEngine;
using CakewalkIoC;
using CakewalkIoC.Signal;
using CakewalkIoC.Injection;

public class TensionMeter : MonoBehaviour
{
    public enum TensionMeterEventType
    {
        StartCreeking,
        StopCreeking,
        Full
    }

    public static Signal<TensionMeterEventType> TensionMeterSignal = new Signal<TensionMeterEventType>();

    [Range(0f, 5f)]
    [Tooltip("How much the fich struggle force will effect the tension. 0 means nothing.")]
    public float fishTensionMultiplier = default;
    public AnimationCurve meterInterDistanceCurve = default;
    public Transform buildUp = default;
    public Transform glow = default;
    public Transform bobberPin = default;

    private float currentTension = 0f;
    public bool addTension = default;
    private float fillUpSpeed = 0f;
    private float smoothTime = default;
    private float fishTension = default;
    private float maxTension = default;
    private float fishTensionEffect = default;
    private bool isCreeking = default; //If the rod is "creaking" sound effect
    private MeshRenderer buildUpRenderer = default;
    [Range(0.1f, 1f)]
    public float creekLimit = 0.6f;
    [Range(0.1f, 1f)]   
    public float glowLimit = 0.6f;
    [Range(0.1f, 1.5f)]
    public float fishTensionFillTime = 0.6f;
    [Range(10f, 60f)]
    public float fillSpeedMultiplier = 35f;
    [Range(0.1f, 2f)]
    public float decayTime = 0.15f;
    [Range(0f, 1f)]
    public float fatigueTargetTension = 0.2f;

    private float bobberPinOffset = -0.02f;
    private float bobberPinWiggleSpeed = 50f; 
    private float bobberPinWiggleMagnitude = 300f; 

    // Dependencies

    [Dependency]
    public Quest Quest
    {
        get; set;
    }

    [Dependency]
    public FishingRodEvent FishingRodSignal
    {
        get; set;
    }

    public Fish Fish  
    { 
        get; set; 
    }

    public Reel Reel 
    {
        get; set; 
    }

    public Camera CenterCamera
    {
        get; set;
    }

    public void Awake()
    {
        this.Inject();

        FishingRodSignal.AddListener(OnFishingRodSignal);

        addTension = true;
        smoothTime = fishTensionFillTime;
    }
    // Use this for initialization
    private void Start()
    {
        FishBehavior.FishSignal.AddListener(OnFishSignal);

        buildUpRenderer = buildUp.GetComponent<MeshRenderer>();

        buildUp.localScale = new Vector3(1, 0, 1);
        currentTension = 0f;
        fillUpSpeed = 0f;
        fishTension = 1f;
        // A stronger fish slows filling and raises the fatigue target, e.g. struggleForce 50 with
        // multiplier 2 gives 1 + 50 * 2 / 100 = 2.
        fishTensionEffect = 1f + Fish.FishData.struggleForce * fishTensionMultiplier / 100f;
        maxTension = 0.98f;
        GetComponent<Renderer>().sortingOrder = 1;
        GetComponentInChildren<Renderer>().sortingOrder = 1;
        isCreeking = false;

        CheckCreekLimit();
        CheckGlowLimit();
        UpdateBuildUp();
        UpdateBobberPin();
    }

    void Update()
    {
        var targetTension = addTension ? fishTension : 0f;

        // The damping time grows with the fish effect and the Reel multiplier, so a larger product
        // fills and drains more slowly.
        currentTension = Mathf.SmoothDamp(currentTension, targetTension, ref fillUpSpeed, smoothTime * fishTensionEffect * Reel.TensionMeterMultiplier);

        // Below 0.01 the visuals are not refreshed and keep their last state.
        if (currentTension < 0.01)
            return;

        CheckCreekLimit();
        CheckGlowLimit();
        UpdateBuildUp();
        UpdateBobberPin();
    }

    /// <summary>
    /// Update the pin on the bobber
    /// </summary>
    private void UpdateBobberPin()
    {
        if(currentTension > glowLimit) {
            // Above glowLimit the pin turns by a sine-driven amount each frame, wiggling back and
            // forth; at or below it the rotation resets.
            bobberPin.transform.Rotate(Vector3.forward, Mathf.Sin(Time.timeSinceLevelLoad * bobberPinWiggleSpeed) * Time.deltaTime * bobberPinWiggleMagnitude);
        } else {
            bobberPin.transform.localRotation = Quaternion.identity;
        }

        // In the Tutorial01 quest state the pin stops moving above 0.7 tension, matching the
        // frozen build-up bar.
        if(currentTension > 0.7f && Quest.CurrentState.Id == "Tutorial01") {
            return;
        }

        // The pin slides left of the bar by a quarter of the tension, e.g. 0.8 places it 0.2 left.
        bobberPin.transform.localPosition = new Vector3(buildUp.localPosition.x - (currentTension / 4), bobberPinOffset, 0);
    }

    private void CheckCreekLimit()
    {
        // isCreeking makes each event fire once per crossing; a tension exactly equal to
        // creekLimit changes nothing.
        if (currentTension > creekLimit && !isCreeking)
        {
            TensionMeterSignal.Dispatch(TensionMeterEventType.StartCreeking);
            isCreeking = true;
        }
        else if (currentTension < creekLimit && isCreeking)
        {
            TensionMeterSignal.Dispatch(TensionMeterEventType.StopCreeking);
            isCreeking = false;
        }

    }

    private void CheckGlowLimit()
    {
        if (currentTension > glowLimit)
        {
            // Glow grows with tension, e.g. 0.8 gives scale (1.4, 2.6, 1); at or below glowLimit
            // it is hidden by zero scale.
            glow.localScale = new Vector3(1 + currentTension * 0.5f, 1 + currentTension * 2f, 1);
        }
        else
        {
            glow.localScale = Vector3.zero;
        }

        

    }

    /// <summary>
    /// Scale the graphics of the build up part of the tension meter to show
    /// how much tension there is.
    /// </summary>
    private void UpdateBuildUp()
    {
        // This return precedes the Full check, and since maxTension is 0.98, Full can never be
        // dispatched while the quest is in Tutorial01.
        if(currentTension > 0.7f && Quest.CurrentState.Id == "Tutorial01") {
            return;
        }

        buildUp.localScale = new Vector3(currentTension, 1, 1);

        buildUpRenderer.material.SetFloat("_LerpValue", currentTension);

        if (currentTension > maxTension)
        {
            TensionMeterSignal.Dispatch(TensionMeterEventType.Full);
            // Resetting to zero restarts the fill from empty after each Full event.
            currentTension = 0f;
            buildUp.localScale = new Vector3(currentTension, 1, 1);
        }
    }

    // Event handlers

    private void OnFishSignal(FishEventType type, Fish fish)
    {
        switch (type)
        {
            case FishEventType.CaptureStruggle:
                fishTension = 1f; // full tension during struggle
                break;
            case FishEventType.CaptureFatigue:
                // The fatigue target scales with the fish effect, e.g. 0.2 with effect 2 gives
                // 0.4.
                fishTension = fatigueTargetTension * fishTensionEffect;  // target tension during fatique
                break;
            default:
                break;
        }
    }

    private void OnFishingRodSignal(FishingRodEventType type)
    {
        switch (type)
        {
            case FishingRodEventType.StartReelInWithFish:
                smoothTime = fishTensionFillTime;
                addTension = true;
                break;
            // Auto reel-in stops adding tension but keeps the current smoothing time, unlike
            // StopReelIn, which switches to decayTime.
            case FishingRodEventType.StartAutoReelIn:
                addTension = false;
                break;
            case FishingRodEventType.StopReelIn:
                smoothTime = decayTime;
                addTension = false;
                break;
            default:
                break;
        }
    }

    void OnDestroy()
    {
        // Sent whether or not creaking was active.
        TensionMeterSignal.Dispatch(TensionMeterEventType.StopCreeking);   

        FishingRodSignal.RemoveListener(OnFishingRodSignal);

        FishBehavior.FishSignal.RemoveListener(OnFishSignal);
    }
}

/*
 * Drives a fishing rod through aiming, casting, line-in-water and after-reel-in phases. The
 * current phase is kept in currentState, and the rod reacts to input, UI, controller, tutorial,
 * bobber and reel-in signals that Start subscribes to and OnDestroy unsubscribes from. While
 * aiming, LateUpdate projects a landing point from the rod tip each frame and shows the aim marker
 * only inside the camera bounds. A KeyDown runs Cast, which swings rodHolder back, forward and
 * home, and calls ThrowBobber part way through the forward swing to push bobber and hook toward
 * the marker. The rod tip spring strength is switched at each stage, and HideFishingRod and
 * RevealFishingRod tween the rod while driving alphaValue.
 */
using System.Collections;
using UnityEngine;
using CakewalkIoC.Injection;
using CakewalkIoC.Signal;
public class SinkerCasting : MonoBehaviour
{
    public Transform rodTip;
    public float throwForceMultiplier = 250f;
    public RodPostionController positionController;
    public GameObject targetMarketPrefab;
    public Hook hook;

    /// <summary>
    /// Swing angles are degrees about the local X axis, taken relative to the rod holder's rotation
    /// when the cast starts; durations are seconds.
    /// </summary>
    public float swingBackDuration = 0.5f;
    public float swingBackAngle = -90f;
    public float swingForwardDuration = 0.4f;
    public float swingForwardAngle = 5f;
    public float swingReturnDuration = 1f;

    public float fishDangleTime = 1.2f;
    /// <summary>
    /// Fraction of a hide or reveal tween over which alphaValue changes; with 0.2 the fade happens
    /// in the first fifth of hiding and the last fifth of revealing.
    /// </summary>
    public float alphaHideRatio = 0.2f;
    
    [Tooltip("At what point in the forward swing to release the fishing line"), Range(0, 1f)]
    public float releaseLineTime = 0.7f;
    
    public Transform gameRootTransform;
    public Camera mainCamera;

    /// <summary>
    /// Scales the rod tip's forward vector into the launch velocity assumed by GetMarkerPosition,
    /// so larger values put the marker farther out.
    /// </summary>
    public float sinkerMarkerDistanceFactor = 10f;
    public float optimalThrowingAnlge = 70f;
    public float throwingAngleRotation = 35f;

    [HideInInspector]
    public float alphaValue = 1f;


    /// <summary>
    /// InsideBounds accepts the marker only when its horizontal direction from the camera is within
    /// angleFromCamera degrees of world forward and its world z exceeds distansfromCamera.
    /// </summary>
    [Header("Aim Restrictions")]
    public float angleFromCamera = 30f;
    public float distansfromCamera = 5f;

    protected RodRotator rodRotator;
    protected Transform rodHolder;
    protected GameObject aimMarker;
    protected SpringJoint rodTipSpringJoint;

    protected Vector3 originalLocalPosition;
    protected Quaternion originalLocalRotation;
    protected Vector3 throwForce;
    /// <summary>
    /// Local position of the rod holder when hidden; HideFishingRod mirrors its x to the side of
    /// the camera the rod is on.
    /// </summary>
    protected Vector3 hideRodPositionOffset = new Vector3(1f, 0f, -3f);

    protected float hideRodTime = 0.8f;

    /// <summary>
    /// Spring values for the rod tip joint: stiff while swinging, slack once the line is thrown,
    /// and in between while a caught fish dangles or a cast is aborted.
    /// </summary>
    protected float lineStrengthWhileSwinging = 100f;
    protected float lineStrengthWhileFishing = 10f;
    protected float lineStrengthWhileDangling = 20f;
    protected bool aimInsideBounds = true;

    protected bool interactingWithUI;
    protected bool disabledByTutorial;
    /// <summary>
    /// False after a fish is taken off the hook; the next input while aiming reattaches the hook
    /// instead of casting.
    /// </summary>
    protected bool baitAttached;
    protected bool rodVisible;
    /// <summary>
    /// Cached so FinishReelIn reuses one wait of fishDangleTime seconds.
    /// </summary>
    protected WaitForSeconds dangleDelay;

    /// <summary>
    /// CatchFishSignal carries the landed fish; ReenableBaitNotification fires when the hook is put
    /// back on the bobber.
    /// </summary>
    public static Signal<Fish> CatchFishSignal = new Signal<Fish>();
    public static Signal ReenableBaitNotification = new Signal();

    public static Signal<FishingRodSoundEventType> FishingRodSoundSignal = new Signal<FishingRodSoundEventType>();

    [Dependency]
    public FishingRodEvent FishingRodSignal { get; set; }
    [Dependency]
    public UIDisplayEvent UIDisplaySignal { get; set; }
    [Dependency]
    public InventoryManager InventoryManager { get; set; }
    [Dependency]
    public Quest Quest { get; set; }
    [Dependency]
    public RGOmniataTracking tracking { get; set; }

    /// <summary>
    /// Possible different states of the fishing rod
    /// </summary>
    public enum FishingState
    {
        Aiming,
        PreCasting,
        Casting,
        InWater,
        Reelin,
        UIVisible,
        AfterReelIn,
        Intro
    }

    public FishingState currentState;

    protected Vector3 hidePosition;

    protected virtual void Start()
    {
        // Inject fills the Dependency properties, so it runs before FishingRodSignal,
        // UIDisplaySignal, Quest and tracking are used below.
        this.Inject();
        rodTipSpringJoint = rodTip.GetComponent<SpringJoint>();
        rodRotator = GetComponentInParent<RodRotator>();

        dangleDelay = new WaitForSeconds(fishDangleTime);

        // Each listener added here has a matching RemoveListener in OnDestroy.
        InputManager.InputSignal.AddListener(OnInput);
        FishingLine.ReelInDoneSignal.AddListener(OnReeInDoneSignal);
        UIDisplaySignal.AddListener(OnUIDisplay);
        Bobber.bobberHitWaterSignal.AddListener(OnBobberHitWaterSignal);
        Tutorial.StateChangeSignal.AddListener(OnTutorialStateChange);
        FishingRodSignal.AddListener(OnRelease);
        ControllerUnhider.ControllerHideSignal.AddListener(OnControllerHide);

        rodHolder = transform.parent;
        // The rest pose is zero local offset and identity rotation of rodHolder under its parent,
        // which RevealFishingRod tweens back to.
        originalLocalPosition = Vector3.zero;
        originalLocalRotation = Quaternion.identity;
        hidePosition = originalLocalPosition + hideRodPositionOffset;
        interactingWithUI = false;

        disabledByTutorial = false;

        baitAttached = true;
        rodVisible = true;

        alphaValue = 1f;

        // The marker is parented under gameRootTransform rather than this object, so OnDestroy
        // destroys it explicitly.
        aimMarker = (GameObject)Instantiate(targetMarketPrefab, GetMarkerPosition(), Quaternion.identity);
        aimMarker.transform.parent = gameRootTransform;
        rodRotator = GetComponentInParent<RodRotator>();
        rodRotator.lerpRotation = true;

        // Intro takes precedence; otherwise a UIVisible state already set before Start is kept
        // with the rod hidden, and any other value becomes Aiming.
        if (Quest.IsInIntroState()) {
            HideFishingRod(0.1f);
            currentState = FishingState.Intro;
        } else if (currentState == FishingState.UIVisible) {
            HideFishingRod(0.1f);
        } else {
            currentState = FishingState.Aiming;
        }
    }

    protected virtual void LateUpdate()
    {
        // Bounds are checked against the marker position from the previous update, before it is
        // moved below.
        InsideBounds();
        // The marker shows while aiming inside bounds, or during PreCasting regardless of bounds,
        // and in both cases only while the rod is visible and no UI is being gazed at.
        bool a = ((currentState == FishingState.Aiming && aimInsideBounds) || currentState == FishingState.PreCasting) && rodVisible && !interactingWithUI;
        aimMarker.SetActive(a);

        // Only Aiming moves the marker, so in other states it stays where the last aim left it,
        // which is the point ThrowBobber throws toward.
        if (currentState == FishingState.Aiming) {
            UpdateMarkerPosition();
        }
    }

    protected virtual void OnInput(InputType type)
    {
        // UI gaze and the tutorial's WaitForAttraction phase block every input.
        if (interactingWithUI || disabledByTutorial) {
            return;
        }

        switch (currentState) {
            case FishingState.Aiming:
                {
                    // Any input type reattaches missing bait first, so casting needs a separate
                    // KeyDown afterwards.
                    if (!baitAttached) {
                        RGCommon.Find.ComponentOnGameObject<Hook>(hook).AttachToBobber();
                        baitAttached = true;
                        ReenableBaitNotification.Dispatch();
                    } else if (type == InputType.KeyDown && aimInsideBounds) {
                        StartCoroutine(Cast());
                    }
                    break;
                }
            // Inputs in any other state, such as Casting, PreCasting or AfterReelIn, are ignored
            // here.
            case FishingState.InWater:
                OnInputInWater(type);
                break;
        }


    }

    private void OnControllerHide(ControllerHideEventType type)
    {
        switch (type)
        {
            // Hidden reveals the rod and returns to Aiming; Visible hides it and enters UIVisible.
            case ControllerHideEventType.Hidden:
                RevealFishingRod(hideRodTime);
                currentState = FishingState.Aiming;

                break;
            case ControllerHideEventType.Visible:
                HideFishingRod(hideRodTime);
                currentState = FishingState.UIVisible;

                break;
        }
    }

    private void OnUIDisplay(UIEventType type)
    {
        switch (type)
        {
            // Gaze only toggles input blocking and the marker; Display and Remove also hide or
            // reveal the rod and switch state.
            case UIEventType.StartGaze:
                interactingWithUI = true;
                break;
            case UIEventType.StopGaze:
                interactingWithUI = false;
                break;
            case UIEventType.Display:
                HideFishingRod(hideRodTime);
                currentState = FishingState.UIVisible;
                break;
            case UIEventType.Remove:
                RevealFishingRod(hideRodTime);
                currentState = FishingState.Aiming;
                break;
            default:
                break;
        }
    }

    protected virtual void OnInputInWater(InputType type)
    {
        switch (type)
        {
            case InputType.KeyDown:
                // A non-null Baitee or HookedFish starts a reel-in with fish; otherwise the
                // reel-in is without fish.
                if (hook.Baitee != null) {
                    FishingRodSignal.Dispatch(FishingRodEventType.StartReelInWithFish);
                } else if (hook.HookedFish != null) {
                    FishingRodSignal.Dispatch(FishingRodEventType.StartReelInWithFish);
                } else {
                    FishingRodSignal.Dispatch(FishingRodEventType.StartReelInWithoutFish);
                }
                break;
            case InputType.KeyHold:
                break;
            // Releasing the key stops reeling; KeyHold sends nothing.
            case InputType.KeyUp:
                FishingRodSignal.Dispatch(FishingRodEventType.StopReelIn);
                break;
            default:
                break;
        }
    }

    protected virtual IEnumerator Cast()
    {
        // The rotator stays off until ThrowBobber dispatches ReleaseLine, which OnRelease uses to
        // turn it back on.
        rodRotator.EnableRotator(false);
        currentState = FishingState.Casting;
        FishingRodSignal.Dispatch(FishingRodEventType.StartCasting);

        FishingRodSoundSignal.Dispatch(FishingRodSoundEventType.StartCastingSimple);

        // Swing back rod.
        Quaternion originalRotation = rodHolder.localRotation;
        // Stiff spring keeps the bobber following the tip through the swing.
        rodTipSpringJoint.spring = lineStrengthWhileSwinging;
        // Both targets are built from originalRotation, so the angles are offsets from the
        // pre-cast pose, not cumulative.
        Quaternion swingBackTargetRotation = originalRotation * Quaternion.AngleAxis(swingBackAngle, Vector3.right);
        yield return StartCoroutine(SwingFishingRod(swingBackTargetRotation, swingBackDuration));

        // Swing forward rod.
        Quaternion swingForwardTargetRotation = originalRotation * Quaternion.AngleAxis(swingForwardAngle, Vector3.right);
        // Only this swing passes a release time, so the bobber is thrown once, at releaseLineTime
        // of the forward swing.
        yield return StartCoroutine(SwingFishingRod(swingForwardTargetRotation, swingForwardDuration, releaseLineTime));

        // Return rod to original position.
        yield return StartCoroutine(SwingFishingRod(originalRotation, swingReturnDuration));

        // During the beach tutorial a finished swing sequence is reported to tracking as
        // successful.
        if (Quest.IsInBeachTutorialState())
        {
            tracking.TrackCastingEvent("CastSuccessful", Quest.CurrentState, action_was_hint_used: false);
        }

    }

    private void InsideBounds()
    {
        // With the marker at horizontal offset (2, 0, 5) from the camera, the angle to forward is
        // about 22 degrees, inside the default 30.
        var vectorToTraget = aimMarker.transform.position - mainCamera.transform.position;
        vectorToTraget = new Vector3(vectorToTraget.x, 0f, vectorToTraget.z);

        float angle = Vector3.Angle(vectorToTraget, Vector3.forward);

        // The distance test uses the marker's world z, not its distance from the camera.
        aimInsideBounds = angle < angleFromCamera && aimMarker.transform.position.z > distansfromCamera;
    }

    private void OnReeInDoneSignal(bool fishOnHook)
    {
        // Runs whatever fishOnHook says; FinishReelIn decides from hook.HookedFish.
        StartCoroutine(FinishReelIn(fishDangleTime));
    }

    private void OnRelease(FishingRodEventType type)
    {
        // Re-enables the rotation that Cast switched off.
        if (type == FishingRodEventType.ReleaseLine) {
            rodRotator.EnableRotator(true);
        }
    }

    protected virtual void OnBobberHitWaterSignal(GameObject obj)
    {
        // Bobber hits outside Casting are ignored; zeroing the hook's velocity stops it carrying
        // throw momentum into the water.
        if (currentState == FishingState.Casting) {
            currentState = FishingState.InWater;
            hook.GetComponent<Rigidbody>().velocity = Vector3.zero;
        }
    }

    private void OnTutorialStateChange(TutorialStateType eventType)
    {
        switch (eventType) {
            // WaitForAttraction blocks input until FishFight; FailReelin leaves it unchanged.
            case TutorialStateType.WaitForAttraction:
                disabledByTutorial = true;
                break;
            case TutorialStateType.FailReelin:
                break;
            case TutorialStateType.FishFight:
                disabledByTutorial = false;
                break;
        }
    }

    private IEnumerator FinishReelIn(float dangleTime)
    {
        FishBehavior caughtFish = hook.HookedFish;
        // With a fish, the state stays AfterReelIn while the fish dangles on a softer spring for
        // fishDangleTime. The fish is then freed, announced and deactivated, and the hook is
        // detached so bait must be reattached. With no fish, the rod goes straight back to Aiming.
        if (caughtFish != null) {
            currentState = FishingState.AfterReelIn;
            // Small delay between reeling in and after.
            rodTipSpringJoint.spring = lineStrengthWhileDangling;
            yield return dangleDelay;
            rodTipSpringJoint.spring = lineStrengthWhileFishing;
            hook.Free(caughtFish);
            CatchFishSignal.Dispatch(caughtFish.fish);
            caughtFish.fish.gameObject.SetActive(false);
            hook.DetachFromBobber();
            baitAttached = false;

        } else {
            currentState = FishingState.Aiming;
        }
    }

    protected virtual IEnumerator SwingFishingRod(Quaternion endRotation, float duration, float releaseTime = float.PositiveInfinity)
    {
        // releaseTime defaults to infinity, so no throw happens unless a value is passed; released
        // makes ThrowBobber fire at most once.
        bool released = false;
        float startTime = Time.time;
        float progress = 0f;
        Quaternion startRotation = rodHolder.localRotation;

        // ProgressOverTime writes progress through ref; the loop ends when it returns false.
        while (RGCommon.Interpolation.ProgressOverTime(startTime, duration, ref progress)) {

            // The eased value drives only the rotation; the release check compares raw progress.
            float smoothProgress = RGCommon.Interpolation.EaseInEaseOut(progress, 3);
            rodHolder.localRotation = Quaternion.Lerp(startRotation, endRotation, smoothProgress);

            if (progress >= releaseTime && !released) {
                released = true;
                ThrowBobber();
            }

            yield return null;
        }
    }

    protected void ThrowBobber()
    {
        // The direction takes its horizontal part from bobber to marker and its vertical part from
        // the rod's forward; right is the horizontal axis across it, used to tilt the throw.
        Vector3 throwDirectionNormalized = aimMarker.transform.position - hook.bobber.transform.position;
        Vector3 edgeOfWaterVector = new Vector3(throwDirectionNormalized.x, rodHolder.transform.forward.y, throwDirectionNormalized.z);
        edgeOfWaterVector = edgeOfWaterVector.normalized;
        Vector3 right = Vector3.Cross(Vector3.up, edgeOfWaterVector);
        Debug.DrawLine(transform.position, transform.position + (right * 10f), Color.red, 100f);

        float multiplier = GetRodDistansMultiplier();


        Vector3 horizontalVectorOnWater = new Vector3(rodHolder.transform.forward.x, 0, rodHolder.transform.forward.z);

        // Signed angle of the rod above (positive) or below the horizontal; scaled by 0.2 and
        // offset by -20 it becomes the tilt, so a rod 30 degrees up tilts by 6 - 20 = -14 degrees
        // about right.
        float angleToWater = Vector3.Angle(rodHolder.forward, horizontalVectorOnWater) * Mathf.Sign(rodHolder.forward.y - horizontalVectorOnWater.y);
        angleToWater = angleToWater * 0.2f;
        // Force grows linearly with horizontal distance to the marker through the multiplier: 10
        // units gives 2, and with the default 250 the force is 500 along the tilted direction.
        throwForce = Quaternion.AngleAxis(angleToWater - 20, right) * edgeOfWaterVector * multiplier * throwForceMultiplier;
        Rigidbody bobberRB = hook.bobber.GetComponent<Rigidbody>();
        Rigidbody hookRB = hook.GetComponent<Rigidbody>();

        // Velocities are cleared so the force alone sets the throw, not motion left over from the
        // swing.
        bobberRB.velocity = Vector3.zero;
        hookRB.velocity = Vector3.zero;

        bobberRB.AddForce(throwForce);
        hookRB.AddForce(throwForce);
        // Slack spring lets the line pay out; ReleaseLine also re-enables the rotator through
        // OnRelease.
        rodTipSpringJoint.spring = lineStrengthWhileFishing;


        FishingRodSignal.Dispatch(FishingRodEventType.ReleaseLine);
    }

    protected virtual float GetRodDistansMultiplier()
    {
        // Horizontal distance from bobber to marker times 0.2, so a marker 15 units away gives 3.
        var vectorToTraget = aimMarker.transform.position - hook.bobber.transform.position;
        Vector3 lineDistans = new Vector3(vectorToTraget.x, 0, vectorToTraget.z);
        float distanceValue = lineDistans.magnitude;
        float multiplier = distanceValue * 0.2f;

        return multiplier;
    }

    public void HideFishingRod(float time)
    {


        // Already hidden returns early, so repeated hide requests do not restart the tween.
        if (!rodVisible)
            return;

        var rotationToRod = Quaternion.Inverse(Quaternion.AngleAxis(90f, new Vector3(1f, 0f, 0f)));

        // Cancelling first stops a running reveal from fighting this tween.
        LeanTween.cancel(rodHolder.gameObject);
        // A hide offset x of 1 becomes -1 when the rod is left of the camera.
        var b = Mathf.Sign(rodHolder.position.x - mainCamera.transform.position.x);
        var endPosition = hidePosition;
        endPosition.x *= b;

        FishingRodSignal.Dispatch(FishingRodEventType.HideRod);
        LeanTween.moveLocal(rodHolder.gameObject, endPosition, time).setEase(LeanTweenType.easeOutSine);
        // Alpha falls from 1 to 0 over the first alphaHideRatio of the tween, for example 0.5 at
        // ratio 0.1 with the default 0.2; completion deactivates this object, which also stops its
        // coroutines.
        LeanTween.rotateLocal(rodHolder.gameObject, rotationToRod.eulerAngles, time).setEase(LeanTweenType.easeOutSine).setOnComplete(() => gameObject.SetActive(false)).setOnUpdateRatio((arg1, ratio) =>
        {
            alphaValue = 1f - Mathf.Min(ratio / alphaHideRatio, 1f);
        });

        // Set at once, not on completion, so the marker hides immediately and a second hide is
        // ignored while the tween runs.
        rodVisible = false;
    }

    public void RevealFishingRod(float time)
    {
        rodVisible = true;
        // Reactivated before tweening, because hiding left the object inactive.
        gameObject.SetActive(true);
        LeanTween.cancel(rodHolder.gameObject);
        LeanTween.moveLocal(rodHolder.gameObject, originalLocalPosition, time).setEase(LeanTweenType.easeOutSine);
        LeanTween.rotateLocal(rodHolder.gameObject, originalLocalRotation.eulerAngles, time).setEase(LeanTweenType.easeOutSine).setOnComplete(() =>
        {
            rodVisible = true;
            FishingRodSignal.Dispatch(FishingRodEventType.VisibleRod);
        }).setOnUpdateRatio((arg1, ratio) =>
        {
            // Alpha stays 0 until ratio reaches 1 - alphaHideRatio, then rises to 1; with 0.2,
            // ratio 0.9 gives 0.5.
            alphaValue = 1f - Mathf.Min((1f - ratio) / alphaHideRatio, 1f);
        });



    }

    protected void UpdateMarkerPosition()
    {
        aimMarker.transform.position = GetMarkerPosition();
    }

    protected virtual Vector3 GetMarkerPosition()
    {
        // Treats the tip as launched along forward at speed sinkerMarkerDistanceFactor under
        // gravity, and solves t^2 + b t + c = 0 for the time its height reaches y = 0, after
        // dividing the height equation by g/2.
        var rodHeight = -rodTip.transform.position.y;
        var b = sinkerMarkerDistanceFactor * rodTip.forward.y / (Physics.gravity.y / 2f);
        var c = -(rodHeight / (Physics.gravity.y / 2f));

        var underUnderTheSquareRoot = Mathf.Pow(b / 2f, 2f) - c;

        // A negative discriminant means no landing time, so the marker is sent far below and away.
        if (underUnderTheSquareRoot < 0f) {
            return new Vector3(0f, -1e9f, -1e9f);
        }

        // Example: a tip 2 high pointing level, with factor 10 and g -9.81, gives b 0, c about
        // -0.41 and root about 0.64, so the marker lands 6.4 units ahead.
        var x1 = -(b / 2f) + Mathf.Sqrt(underUnderTheSquareRoot); // med plus undep squareroot
        // Horizontal position is the tip plus time times the horizontal launch velocity; y is
        // fixed at 0.
        var xRest = rodTip.transform.position.x + x1 * rodTip.forward.x * sinkerMarkerDistanceFactor;
        var zRest = rodTip.transform.position.z + x1 * rodTip.forward.z * sinkerMarkerDistanceFactor;

        var aimMarkerPosition = new Vector3(xRest, 0f, zRest);

        return aimMarkerPosition;
    }

    protected virtual void OnDestroy()
    {
        FishingRodSignal.RemoveListener(OnRelease);
        InputManager.InputSignal.RemoveListener(OnInput);
        FishingLine.ReelInDoneSignal.RemoveListener(OnReeInDoneSignal);
        UIDisplaySignal.RemoveListener(OnUIDisplay);
        Bobber.bobberHitWaterSignal.RemoveListener(OnBobberHitWaterSignal);
        Tutorial.StateChangeSignal.RemoveListener(OnTutorialStateChange);
        ControllerUnhider.ControllerHideSignal.RemoveListener(OnControllerHide);

        Destroy(aimMarker);
    }
}

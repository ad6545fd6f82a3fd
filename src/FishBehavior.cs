/*
 * Drives one fish through a state machine, from roaming and approaching a hook, through nibbling
 * and being hooked, to a fight on the line that ends with the fish pulled out of the water or
 * escaping. The owner calls one Start method to pick normal or tutorial mode. It then forwards
 * Update, FixedUpdate, fishing-rod signals and tension-meter signals, and each is passed to the
 * current nested FishState. The states reach back into this instance for shared data: the hook, a
 * single timed interval, the idle timer, the reel-in flag and stamina. Progress goes out through
 * the static FishSignal and BobberHintSignal, and outcomes are recorded through tracking.
 */
using System;
using CakewalkIoC.Signal;
using UnityEngine;
using UnityEngine.Serialization;

public class FishBehavior
{
    /// <summary>
    /// Seconds after the fish last moved away from a hook during which Lure is ignored.
    /// </summary>
    private const float disinterestedTime = 10f;

    public Fish fish;
    /// <summary>
    /// Static, so every fish dispatches on the same signal and listeners tell fish apart by the
    /// second argument.
    /// </summary>
    public static Signal<FishEventType, Fish> FishSignal = new Signal<FishEventType, Fish>();

    public static Signal<BobberHintType> BobberHintSignal = new Signal<BobberHintType>();

    // set by creator if needed.
    // The fish will spawn/create from this point
    public Vector3 SpawnPoint { get; set; }

    /// <summary>
    /// Source of random target points while roaming.
    /// </summary>
    private FlatPolygon swimArea;
    /// <summary>
    /// Source of the target point the hooked fish rushes toward during each struggle phase.
    /// </summary>
    private FlatPolygon escapeArea;

    // not null in tutorial mode. move towards this object
    public GameObject TutorialMoveTarget { get; set; }

    /// <summary>
    /// Set only by the Start methods; while true, several states skip their failure outcomes (too
    /// early, too late, idle, and line break during the struggle).
    /// </summary>
    private bool tutorialMode;
    private TutorialMoveState tutorialMoveState;

    /// <summary>
    /// Speed of the swallow motion in HookedState: at 8 the lerp completes 1/8 s after the hooked
    /// interval starts.
    /// </summary>
    private float swallowLengthMultiplier = 8f;
    /// <summary>
    /// Each state object is created once and reused, so a state's own fields carry over between
    /// visits and are reset in its Enter.
    /// </summary>
    private RoamingState roamingState;
    private ApproachingState approachingState;
    private NibblingState nibbleState;
    private HookedState hookedState;
    private CapturedStruggleState capturedStruggleState;
    private CapturedFatigueState capturedFatigueState;
    private CapturedEndState capturedEndState;
    /// <summary>
    /// Time.time of the last MoveAwayFromHook; it starts at 0, so Lure is ignored during the first
    /// 10 seconds of play.
    /// </summary>
    private float lastMoveAwayTime;

    /// <summary>
    /// Seconds a captured fish tolerates no reeling before it escapes.
    /// </summary>
    private float captureIdleTimeout = 5.0f;

    /// <summary>
    /// A single interval is shared by the nibbling, hooked, struggle and fatigue states; each
    /// StartNewInterval overwrites the previous one.
    /// </summary>
    private float intervalTime;
    private float intervalStartTime;
    private FishState fishState;
    private Quaternion targetRotation;
    private Quaternion nibbleStartRotation;
    /// <summary>
    /// Accumulated seconds without reeling during the captured states; reset to 0 by BeginCapture
    /// and by each reel-in signal there.
    /// </summary>
    private float captureIdleTime;
    /// <summary>
    /// Set by Bait; every state after roaming dereferences it, so they are reachable only after
    /// Bait has run.
    /// </summary>
    private Hook hook;
    /// <summary>
    /// Set by BeginCapture and by reel-in signals in the captured states, and cleared only by the
    /// StopReelIn rod signal.
    /// </summary>
    private bool beingReeledIn;
    /// <summary>
    /// Drains while the fish is reeled during a struggle phase and is refilled to full by
    /// EscapeHook; fatigue returns to struggling only while it is above zero.
    /// </summary>
    private float stamina;
    private float staminaDecay = 10.0f;
    /// <summary>
    /// Must be assigned before a lure reaches Bait, because the states call TrackFish on it without
    /// a null check.
    /// </summary>
    public RGOmniataTracking tracking { get; internal set; }

    /// <summary>
    /// Builds every state up front but sets none, so a Start method must run before Update,
    /// FixedUpdate, GetDebugInfo or any signal, since they all use the current state.
    /// </summary>
    public FishBehavior(Fish fish, FlatPolygon swimArea, FlatPolygon escapeArea)
    {
        this.fish = fish;
        this.swimArea = swimArea;
        this.escapeArea = escapeArea;
        tutorialMoveState = new TutorialMoveState();
        roamingState = new RoamingState();
        approachingState = new ApproachingState();
        nibbleState = new NibblingState();
        hookedState = new HookedState();
        capturedStruggleState = new CapturedStruggleState();
        capturedFatigueState = new CapturedFatigueState();
        capturedEndState = new CapturedEndState();
        // Full stamina depends on the fish's star rating through GetStamina, so heavier fish last
        // longer.
        stamina = fish.FishData.GetStamina(fish.weight);
        beingReeledIn = false;
    }

    public string GetDebugInfo()
    {
        return fish.FishData.name + "\n" + fishState.GetType().Name;
    }

    public void StartInNormalMode()
    {
        tutorialMode = false;
        ChangeState(roamingState);
        fish.ShowAsShadow();
    }

    public void StartInTutorialMode(GameObject target)
    {
        tutorialMode = true;
        this.TutorialMoveTarget = target;
        ChangeState(tutorialMoveState);
        fish.ShowAsShadow();
    }
    
    public void Update()
    {
        this.fishState.Update(this, this.fish);
    }

    public void FixedUpdate()
    {
        this.fishState.FixedUpdate(this, this.fish);
    }

    /// <summary>
    /// Exit of the old state runs before the swap and Enter of the new one after it, so Enter sees
    /// any cleanup Exit did, such as HookedState re-enabling hook physics; the very first call has
    /// no state to exit.
    /// </summary>
    private void ChangeState(FishState newState)
    {
        if (fishState != null)
        {
            this.fishState.Exit(this, this.fish);
        }

        this.fishState = newState;
        newState.Enter(this, this.fish);
    }

    private void StartNewInterval(float intervalLength, float lengthVariation)
    {
        this.intervalStartTime = Time.time;
        // The length is randomized symmetrically and floored at 0; for example, length 2 with
        // variation 0.5 gives 1.5 to 2.5 s.
        this.intervalTime = Mathf.Max(0, intervalLength + UnityEngine.Random.Range(-lengthVariation, lengthVariation));
    }

    private bool IntervalHasEnded()
    {
        // With an interval length of 0 this is true on the first check after the interval starts.
        return Time.time - intervalStartTime >= intervalTime;
    }

    public void OnFishingRodSignal(FishingRodEventType type)
    {
        // Both kinds of reel-in start go to the current state's OnReelIn; StopReelIn clears the
        // flag directly whatever the state; other event types are ignored.
        switch (type)
        {
            case FishingRodEventType.StartReelInWithoutFish:
            case FishingRodEventType.StartReelInWithFish:
                this.fishState.OnReelIn(this, this.fish);
                break;
            case FishingRodEventType.StartAutoReelIn:
                this.fishState.OnAutoReelIn(this, this.fish);
                break;
            case FishingRodEventType.StopReelIn:
                this.beingReeledIn = false;
                break;
        }
    }

    public void OnTensionMeterSignal(TensionMeter.TensionMeterEventType eventType)
    {
        this.fishState.OnTensionMeterSignal(this, this.fish, eventType);
    }

    public override string ToString()
    {
        return "FishBehavior " + fish.name;
    }

    /// <summary>
    /// Uses the hook's x and z at the fish's own height, so steering and LookRotation toward the
    /// hook stay horizontal.
    /// </summary>
    private Vector3 GetHookPosition()
    {
        Vector3 hookPosition = hook.transform.position;
        return new Vector3(hookPosition.x, fish.transform.position.y, hookPosition.z);
    }

    /// <summary>
    /// Height 0 is treated as the water surface; CapturedEndState uses the same plane to detect the
    /// fish leaving the water.
    /// </summary>
    private bool IsHookInteresting()
    {
        // the hook is interesting if its sufficiently below the water surface
        return hook.transform.position.y < 0;
    }

    /// <summary>
    /// True only in the window between the hook being taken and the player reeling in or time
    /// running out.
    /// </summary>
    public bool CanBeCaptured()
    {
        return this.fishState is HookedState;
    }

    /// <summary>
    /// Called only from HookedState.OnReelIn, before the switch to the struggle state; setting the
    /// reel-in flag keeps the idle timer paused until StopReelIn arrives.
    /// </summary>
    private void BeginCapture()
    {
        hook.HookFish();
        fish.ShowAsRealFish();
        captureIdleTime = 0.0f;
        beingReeledIn = true;
        FishSignal.Dispatch(FishEventType.CaptureBegin, fish);
    }

    /// <summary>
    /// Keeps only yaw so the fish levels out after struggling, restores full stamina, then releases
    /// the hook and returns to roaming through MoveAwayFromHook.
    /// </summary>
    private void EscapeHook()
    {
        fish.ShowAsShadow();
        fish.transform.rotation = Quaternion.Euler(0, fish.transform.rotation.eulerAngles.y, 0);
        FishSignal.Dispatch(FishEventType.EscapeHook, fish);
        this.stamina = fish.FishData.GetStamina(fish.weight);
        MoveAwayFromHook();
    }

    /// <summary>
    /// Common exit from every hook state: frees the hook, starts the disinterest window that blocks
    /// Lure for 10 s, and returns to roaming.
    /// </summary>
    private void MoveAwayFromHook()
    {
        hook.Free(this);
        lastMoveAwayTime = Time.time;
        FishSignal.Dispatch(FishEventType.MoveAwayFromSinker, fish);
        ChangeState(roamingState);
    }

    /// <summary>
    /// The hook is stored and allocated before the change to ApproachingState because that state's
    /// Enter reads the hook position.
    /// </summary>
    private void Bait(Hook hookComponent)
    {
        hook = hookComponent;
        hookComponent.Allocate(this);
        tracking.TrackFish("Approach", fish);
        ChangeState(approachingState);
    }

    /// <summary>
    /// Only TutorialMoveState and RoamingState override Lure; every other state inherits the empty
    /// base version, so a fish already busy with a hook ignores further lures.
    /// </summary>
    public void Lure(Hook hook)
    {
        float elapsedTime = Time.time - this.lastMoveAwayTime;

        if (elapsedTime < disinterestedTime)
        {
            // the fish can't be lured back immediately after moving away
            return;
        }

        this.fishState.Lure(this,this.fish, hook);
    }

    /// <summary>
    /// Linear mapping; for example, swim speed 2 gives animation speed 7.
    /// </summary>
    private static float GetAnimationSpeedFromSwimSpeed(float swimSpeed)
    {
        return 1 + (swimSpeed * 3.0f);
    }

    /// <summary>
    /// Base state with empty handlers; each state overrides only the events it reacts to.
    /// </summary>
    private abstract class FishState
    {
        
        public virtual void Enter(FishBehavior behavior, Fish fish)
        {
        }

        public virtual void Update(FishBehavior behavior, Fish fish)
        {
        }

        public virtual void FixedUpdate(FishBehavior behavior, Fish fish)
        {
        }

        public virtual void OnTensionMeterSignal(FishBehavior behavior, Fish fish, TensionMeter.TensionMeterEventType eventType)
        {
        }

        public virtual void OnReelIn(FishBehavior behavior, Fish fish)
        {
        }

        public virtual void OnAutoReelIn(FishBehavior behavior, Fish fish)
        {
        }

        public virtual void Exit(FishBehavior behavior, Fish fish)
        {
        }

        public virtual void Lure(FishBehavior behavior, Fish fish, Hook hook)
        {
        }
    }

    /// <summary>
    /// Heads straight for the tutorial target at maxSpeed and at swim depth, re-aiming every frame;
    /// its only way out is a lure.
    /// </summary>
    private class TutorialMoveState : FishState
    {
        private Vector3 targetPosition;
        public override void Enter(FishBehavior behavior, Fish fish)
        {
            fish.ChangeAnimation(Fish.SwimAnimation.Swim, GetAnimationSpeedFromSwimSpeed(fish.FishData.maxSpeed));
        }

        public override void Update(FishBehavior behavior, Fish fish)
        {
            targetPosition = behavior.TutorialMoveTarget.transform.position;
            // Pins the target to the swim depth so LookAt does not tilt the fish up or down.
            targetPosition.y = fish.FishData.swimDepth;
            fish.gameObject.transform.LookAt(targetPosition);

            fish.transform.position += (fish.transform.forward * Time.deltaTime * fish.FishData.maxSpeed);
        }

        public override void Lure(FishBehavior behavior, Fish fish, Hook hook)
        {
            behavior.Bait(hook);
        }

    }

    /// <summary>
    /// Swims in sprints toward random points in the swim area, picking a new point and speed when
    /// each sprint ends, while easing toward a slightly randomized depth.
    /// </summary>
    private class RoamingState : FishState
    {
        private const float minSprintAnimationTime = 1.0f;
        private const float verticalMovementSpeed = 2;
        private const float depthRandomness = 0.15f;
        private float sprintSpeed;
        private float sprintTime;
        private float sprintLength;
        private float swimDepth;
        private Swimming swimming;
        private bool showingSprintAnimation;

        public override void Enter(FishBehavior behavior, Fish fish)
        {
            StartSprint(behavior, fish);
            // Depth is chosen once per visit, within ±0.15 of the species depth.
            swimDepth = UnityEngine.Random.Range(fish.FishData.swimDepth - depthRandomness, fish.FishData.swimDepth + depthRandomness);
        }

        private void StartSprint(FishBehavior behavior, Fish fish)
        {
            // The float overload is used because maxSpeed is a float, giving a speed between 1 and
            // maxSpeed.
            sprintSpeed = UnityEngine.Random.Range(1, fish.FishData.maxSpeed);
            swimming = new Swimming(fish.transform, behavior.swimArea.GetRandomPoint());
            fish.ChangeAnimation(Fish.SwimAnimation.Swim, GetAnimationSpeedFromSwimSpeed(sprintSpeed));
            showingSprintAnimation = true;
            // Twice a random interval time; for example, mean 3 and randomness 1 gives a sprint of
            // 4 to 8 s.
            sprintLength = 2 * UnityEngine.Random.Range(fish.FishData.intervalMeanTime - fish.FishData.intervalRandomness, fish.FishData.intervalMeanTime + fish.FishData.intervalRandomness);
            sprintTime = 0;
        }

        public override void Update(FishBehavior behavior, Fish fish)
        {
            sprintTime += Time.deltaTime;

            // start new sprint if necessary
            if (sprintTime >= sprintLength)
            {
                StartSprint(behavior, fish);
            }

            // move
            swimming.UpdateKinematic(sprintSpeed);

            // change animation if the fish is done sprinting
            if (showingSprintAnimation && sprintTime > minSprintAnimationTime && swimming.IsSlowingDown())
            {
                // Switches at most once per sprint, after at least one second and once the swim
                // reports slowing, from the sprint animation speed to the species idle speed.
                fish.ChangeAnimation(Fish.SwimAnimation.Swim, fish.FishData.idleAnimationSpeed);
                showingSprintAnimation = false;
            }

            // descend/climb
            Vector3 pos = fish.transform.position;
            // MoveTowards does not overshoot the depth; the fish changes depth at up to 2 units
            // per second.
            fish.transform.position = new Vector3(pos.x, Mathf.MoveTowards(pos.y, swimDepth, Time.deltaTime * verticalMovementSpeed), pos.z);
        }

        public override void Lure(FishBehavior behavior, Fish fish, Hook hook)
        {
            behavior.Bait(hook);
        }
    }
    
    /// <summary>
    /// Swims toward the hook's horizontal position at moveToHookSpeed and starts nibbling once the
    /// swim begins slowing down near it.
    /// </summary>
    private class ApproachingState : FishState
    {
        private Swimming swimming;
    
        public override void Enter(FishBehavior behavior, Fish fish)
        {
            fish.ChangeAnimation(Fish.SwimAnimation.Swim, GetAnimationSpeedFromSwimSpeed(fish.FishData.moveToHookSpeed));
            FishSignal.Dispatch(FishEventType.Approach, fish);
            swimming = new Swimming(fish.transform, Swimming.PositionTo2D(behavior.GetHookPosition()));
            // Uses the species nibble distance as the swim's minimum distance to its target.
            swimming.minDistance = fish.FishData.nibbleDistance;
        }
        
        public override void Update(FishBehavior behavior, Fish fish)
        {
            // abort if the hook isn't interesting
            if (!behavior.IsHookInteresting())
            {
                // Leaves without MoveAwayFromHook, so lastMoveAwayTime is not updated, no
                // MoveAwayFromSinker signal is sent, and the fish can be lured again at once.
                behavior.hook.Free(behavior);
                behavior.ChangeState(behavior.roamingState);
                return;
            }
            
            // update the target position
            Vector3 targetPosition = behavior.GetHookPosition();
            // Re-targeted every frame because the hook can drift while the fish approaches.
            swimming.targetPoint = Swimming.PositionTo2D(targetPosition);
            
            // move
            swimming.UpdateKinematic(fish.FishData.moveToHookSpeed);
            
            if (swimming.IsSlowingDown())
            {
                behavior.ChangeState(behavior.nibbleState);
            }
        }
        
        public override void OnReelIn(FishBehavior behavior, Fish fish)
        {
            if (behavior.tutorialMode)
            {
                return;
            }

            // Reeling in before any nibble scares the fish away with a too-early hint; in tutorial
            // mode the reel-in is ignored.
            behavior.tracking.TrackFish("TooEarly", fish);
            BobberHintSignal.Dispatch(BobberHintType.tooEarly);
            
            behavior.MoveAwayFromHook();
        }

        public override void OnAutoReelIn(FishBehavior behavior, Fish fish)
        {
            // An auto reel-in sends the fish away without a hint or tracking.
            behavior.MoveAwayFromHook();
        }
    }
    
    /// <summary>
    /// Plays a random number of nibbles, each a timed interval with a short forward jab at the
    /// hook, then moves to HookedState.
    /// </summary>
    private class NibblingState : FishState
    {
        private Vector3 fishStartPosition;
        private Quaternion lookAtHookRotation;
        private Vector3 hookStartPosition;
        private int currNibbleCount;
        private int totalNibbleCount;
    
        public override void Enter(FishBehavior behavior, Fish fish)
        {
            // Stored on the outer instance and used as the rest orientation for every nibble jab.
            behavior.nibbleStartRotation = fish.transform.rotation;
            lookAtHookRotation = Quaternion.LookRotation(behavior.GetHookPosition() - fish.transform.position);
            hookStartPosition = behavior.hook.transform.position;
            // The int overload excludes its upper bound; for example, min 2 and max 5 give 2 to 4
            // nibbles, and equal bounds give exactly min.
            totalNibbleCount = UnityEngine.Random.Range(fish.FishData.minNumNibbles, fish.FishData.maxNumNibbles);
            currNibbleCount = 0;
            
            fishStartPosition = fish.transform.position;
            // With a total of 0 no nibble starts, and the first Update goes straight to
            // HookedState.
            if (currNibbleCount < totalNibbleCount)
            {
                StartNewNibble(behavior, fish);
            }
        }
        
        public override void Update(FishBehavior behavior, Fish fish)
        {
            // abort if the hook isn't interesting
            if (!behavior.IsHookInteresting())
            {
                behavior.MoveAwayFromHook();
                return;
            }
            
            // The count rises when a nibble starts, so with a total of 3 the third nibble's signal
            // is dispatched and the next Update moves on to HookedState.
            if (currNibbleCount >= totalNibbleCount)
            {
                behavior.ChangeState(behavior.hookedState);
                return;
            }
            
            if (behavior.IntervalHasEnded())
            {
                StartNewNibble(behavior, fish);
                return;
            }
            
            // scale the time so that the nibble has ended after intervalTime * nibbleFraction seconds
            float x = Mathf.Clamp01((Time.time - behavior.intervalStartTime) / behavior.intervalTime / fish.FishData.nibbleFraction); // [0..1>
            float t = Mathf.Sin(x * Mathf.PI);
            fish.transform.position = fishStartPosition + fish.transform.forward * t * 0.2f;
            fish.transform.rotation = Quaternion.Lerp(behavior.nibbleStartRotation, lookAtHookRotation, t);
            // At the peak the fish is 0.2 units forward, fully turned toward the hook, and the
            // hook is shifted by its nibble displacement; all three return at the end of the jab.
            behavior.hook.transform.position = hookStartPosition + t * behavior.hook.nibbleDisplacement;
        }
        
        private void StartNewNibble(FishBehavior behavior, Fish fish)
        {
            currNibbleCount++;
            FishSignal.Dispatch(FishEventType.Nibble, fish);
            behavior.StartNewInterval(fish.FishData.nibbleLength, fish.FishData.nibbleRandomness);
        }
        
        public override void OnReelIn(FishBehavior behavior, Fish fish)
        {
            if (behavior.tutorialMode)
            {
                return;
            }

            // The count is above zero whenever Enter started a nibble, so the hint is skipped only
            // when the total was zero.
            if (currNibbleCount > 0)
            {
                behavior.tracking.TrackFish("TooEarly", fish);
                BobberHintSignal.Dispatch(BobberHintType.tooEarly);
            }
            behavior.MoveAwayFromHook();
        }

        public override void OnAutoReelIn(FishBehavior behavior, Fish fish)
        {
            behavior.MoveAwayFromHook();
        }
    }
    
    /// <summary>
    /// The fish holds the hook for a window; reeling in during it begins the capture, and letting
    /// it run out counts as too late.
    /// </summary>
    private class HookedState : FishState
    {
        private Vector3 fishStartPosition;
        private Quaternion fishStartRotation;
        private Vector3 hookStartPosition;
        private Quaternion lookAtHookRotation;
    
        public override void Enter(FishBehavior behavior, Fish fish)
        {
            fishStartPosition = fish.transform.position;
            fishStartRotation = fish.transform.rotation;
            hookStartPosition = behavior.hook.transform.position;
            lookAtHookRotation = Quaternion.LookRotation(behavior.GetHookPosition() - fish.transform.position);
            // The window has no randomness and scales with the bobber; for example, hookedLength
            // 1.5 with multiplier 2 gives 3 s.
            float hookedLengthMultiplier = behavior.hook.bobber.GetComponent<Bobber>().hookedLengthMultiplier;
            behavior.StartNewInterval(fish.FishData.hookedLength * hookedLengthMultiplier, 0);
            fish.ChangeAnimation(Fish.SwimAnimation.Hooked, 1.5f);
            // The hook is kinematic while the fish holds it so scripted positions stick; Exit
            // restores physics on every way out.
            behavior.hook.GetComponent<Rigidbody>().isKinematic = true;
            FishSignal.Dispatch(FishEventType.Hook, fish);
        }
        
        public override void Update(FishBehavior behavior, Fish fish)
        {
            // Reaches 1 after 0.125 s and then holds, so the swallow motion finishes early in the
            // window.
            float t = Mathf.Clamp01((Time.time - behavior.intervalStartTime) * behavior.swallowLengthMultiplier);
            behavior.hook.transform.position = Vector3.Lerp(hookStartPosition, hookStartPosition + behavior.hook.hookedDisplacement, t);
            fish.transform.position = Vector3.Lerp(fishStartPosition, behavior.hook.transform.position, t);
            fish.transform.rotation = Quaternion.Lerp(fishStartRotation, lookAtHookRotation, t);
            
            if (behavior.IntervalHasEnded())
            {
                if (behavior.tutorialMode)
                {
                    // In tutorial mode the fish stays hooked until the player reels in.
                    return;
                }

                // The hook is put back before MoveAwayFromHook so that Exit re-enables its physics
                // at the original spot.
                behavior.hook.transform.position = hookStartPosition;
                behavior.MoveAwayFromHook();
                behavior.tracking.TrackFish("TooLate", fish);
                BobberHintSignal.Dispatch(BobberHintType.tooLate);
            }
        }

        public override void Exit(FishBehavior behavior, Fish fish)
        {
            behavior.hook.GetComponent<Rigidbody>().isKinematic = false;
        }

        public override void OnReelIn(FishBehavior behavior, Fish fish)
        {
            // BeginCapture must run before the state change, which fires the struggle Enter and
            // this state's Exit.
            behavior.BeginCapture();
            behavior.ChangeState(behavior.capturedStruggleState);
        }

        public override void OnAutoReelIn(FishBehavior behavior, Fish fish)
        {
            behavior.MoveAwayFromHook();
        }
    }
    
    /// <summary>
    /// Rush phase of the fight: the fish pulls toward an escape point with force that grows over
    /// the rush, while stamina drains as long as the player reels.
    /// </summary>
    private class CapturedStruggleState : FishState
    {
        private float startTime;
        private Swimming swimming;
    
        public override void Enter(FishBehavior behavior, Fish fish)
        {
            swimming = new Swimming(fish.transform, behavior.escapeArea.GetRandomPoint());
            startTime = Time.time;
            fish.ChangeAnimation(Fish.SwimAnimation.Struggle, 1.3f);
            FishSignal.Dispatch(FishEventType.CaptureStruggle, fish);
            // Rush length is rushTime ± rushRandomness; when it ends FixedUpdate moves to fatigue.
            behavior.StartNewInterval(fish.FishData.rushTime, fish.FishData.rushRandomness);
        }
        
        public override void Update(FishBehavior behavior, Fish fish)
        {
            if (behavior.tutorialMode)
            {
                return;
            }

            // The idle timer runs during the rush only while not reeling, as in the fatigue state;
            // reel-in signals reset it.
            if (!behavior.beingReeledIn)
            {
                behavior.captureIdleTime += Time.deltaTime;
            }
            // With the 5 s timeout, five seconds without a reel-in signal makes the fish escape
            // with an idle hint.
            if (behavior.captureIdleTime > behavior.captureIdleTimeout)
            {
                BobberHintSignal.Dispatch(BobberHintType.idle);
                behavior.tracking.TrackFish("Idle", fish);
                behavior.EscapeHook();
                return;
            }
            
            if (behavior.beingReeledIn)
            {
                // Drains 10 per second of reeling; for example, stamina 30 is used up after 3 s of
                // reeling.
                behavior.stamina -= behavior.staminaDecay * Time.deltaTime;
            }
        }

        public override void FixedUpdate(FishBehavior behavior, Fish fish)
        {
            // change state after one run if necessary
            if (behavior.IntervalHasEnded())
            {
                behavior.ChangeState(behavior.capturedFatigueState);
                return;
            }
            
            // scale the struggling force by how far the struggle has progressed
            float elapsedTime = (Time.time - startTime);
            // Force ramps linearly with elapsed time over rushTime, and the 0.01 floor prevents
            // division by zero; because the interval is randomized, x can pass 1, e.g. rushTime 2
            // with a 2.4 s interval ends at 1.2 times struggleForce.
            float x = elapsedTime / Mathf.Max(0.01f, fish.FishData.rushTime);
            float strugglingForce = x * fish.FishData.struggleForce;
            
            // update physics
            swimming.UpdatePhysics(fish.GetComponent<Rigidbody>(), strugglingForce);
        }

        public override void OnTensionMeterSignal(FishBehavior behavior, Fish fish, TensionMeter.TensionMeterEventType eventType)
        {
            if (behavior.tutorialMode)
            {
                return;
            }

            if (eventType == TensionMeter.TensionMeterEventType.Full)
            {
                behavior.tracking.TrackFish("LineBreak", fish);
                behavior.EscapeHook();
                BobberHintSignal.Dispatch(BobberHintType.lineBreak);
            }
        }

        public override void OnReelIn(FishBehavior behavior, Fish fish)
        {
            behavior.captureIdleTime = 0.0f;
            behavior.beingReeledIn = true;
        }

        public override void OnAutoReelIn(FishBehavior behavior, Fish fish)
        {
            // An auto reel-in ends the fight from either captured state.
            behavior.ChangeState(behavior.capturedEndState);
        }
    }
    
    /// <summary>
    /// Rest phase of the fight: while reeled, the fish is turned toward the world origin; otherwise
    /// the idle timer runs.
    /// </summary>
    private class CapturedFatigueState : FishState
    {
        private const float torqueAmount = 0.1f;
        private const float maxTorque = 13f;
    
        public override void Enter(FishBehavior behavior, Fish fish)
        {
            fish.ChangeAnimation(Fish.SwimAnimation.Struggle, fish.FishData.struggleAnimationSpeed);
            FishSignal.Dispatch(FishEventType.CaptureFatigue, fish);
            behavior.StartNewInterval(fish.FishData.fatigueTime, fish.FishData.fatigueRandomness);
        }
        
        public override void Update(FishBehavior behavior, Fish fish)
        {
            // With stamina left the fish rushes again when the rest ends; at zero or below it
            // stays in this phase until it is landed, the line breaks, or it escapes from idling.
            if (behavior.IntervalHasEnded() && behavior.stamina > 0.0f)
            {
                behavior.ChangeState(behavior.capturedStruggleState);
            }

            if (behavior.tutorialMode)
            {
                return;
            }
            
            if (behavior.beingReeledIn)
            {
                // Yaw that faces the world origin; for example, a fish at (10, 0, 0) gets a = -90
                // degrees.
                Vector3 p = -fish.transform.position;
                float a = Mathf.Atan2(p.x, p.z) * Mathf.Rad2Deg;
                float d = Mathf.DeltaAngle(fish.transform.rotation.eulerAngles.y, a);
                // Proportional turn capped at ±13; an angle difference of 90 gives a torque of 9,
                // and 180 is clamped to 13.
                float torque = Mathf.Clamp(d * torqueAmount, -maxTorque, maxTorque);
                fish.GetComponent<Rigidbody>().AddTorque(Vector3.up * torque);
            }
            else
            {
                // Unlike the struggle phase, this timer runs only in this branch, when the player
                // is not reeling.
                behavior.captureIdleTime += Time.deltaTime;
                if (behavior.captureIdleTime > behavior.captureIdleTimeout && !behavior.beingReeledIn)
                {
                    BobberHintSignal.Dispatch(BobberHintType.idle);
                    behavior.tracking.TrackFish("Idle", fish);
                    behavior.EscapeHook();
                }
            }
        }

        public override void OnTensionMeterSignal(FishBehavior behavior, Fish fish, TensionMeter.TensionMeterEventType eventType)
        {
            if (eventType == TensionMeter.TensionMeterEventType.Full)
            {
                behavior.tracking.TrackFish("LineBreak", fish);
                behavior.EscapeHook();
                BobberHintSignal.Dispatch(BobberHintType.lineBreak);
            }
        }

        public override void OnReelIn(FishBehavior behavior, Fish fish)
        {
            behavior.captureIdleTime = 0.0f;
            behavior.beingReeledIn = true;
        }

        public override void OnAutoReelIn(FishBehavior behavior, Fish fish)
        {
            behavior.ChangeState(behavior.capturedEndState);
        }
    }
    
    /// <summary>
    /// Final state: the hook is allowed to be pulled up, and the first frame the fish reaches the
    /// surface starts the pull-up animation and splash.
    /// </summary>
    private class CapturedEndState : FishState
    {
        private bool isUnderWater;
    
        public override void Enter(FishBehavior behavior, Fish fish)
        {
            isUnderWater = false;
            // The flag is cleared so the surface check below fires once per visit.
            behavior.hook.AllowPullup();
            FishSignal.Dispatch(FishEventType.CaptureEnd, fish);
        }
        
        public override void Update(FishBehavior behavior, Fish fish)
        {
            // pull up the fish when it gets over the water
            float height = fish.transform.position.y;
            if (height >= 0 && isUnderWater == false)
            {
                isUnderWater = true;
                fish.ChangeAnimation(Fish.SwimAnimation.PullUp, 1f);
                FishSignal.Dispatch(FishEventType.PullUpFromWater, fish);
                
                GameObject splashParticles = (GameObject) UnityEngine.Object.Instantiate(
                    fish.SplashParticlesPrefab, 
                    fish.transform.position, 
                    Quaternion.identity);
                // Parented so the splash follows the fish as it is pulled up.
                splashParticles.transform.parent = fish.transform;
                
                fish.AssistPullup();
            }
        }
    }
}

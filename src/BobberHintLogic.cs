using CakewalkIoC.Injection;
using UnityEngine;

public class BobberHintLogic : MonoBehaviour
{
    [Dependency]
    public FishingRodEvent FishingRodSignal { get; set; }

    float reelInIdleWarningTime = 2.5f;
    bool fishHooked;
    float reelInIdleTimer;
    bool reelInWarningShown;
    bool reelingIn;

    void Start()
    {
        this.Inject();
        FishingRodSignal.AddListener(OnFishingRodSignal);
        FishBehavior.FishSignal.AddListener(OnFishSignal);
    }

    void OnDestroy()
    {
        FishingRodSignal.RemoveListener(OnFishingRodSignal);
        FishBehavior.FishSignal.RemoveListener(OnFishSignal);
    }

    void OnFishSignal(FishEventType type, Fish fish)
    {
        switch (type)
        {
            case FishEventType.Hook:
                fishHooked = true;
                reelInWarningShown = false;
                reelInIdleTimer = 0;
                break;

            case FishEventType.CaptureEnd:
            case FishEventType.EscapeHook:
            case FishEventType.MoveAwayFromSinker:
                // All three ways of a fish leaving the hook end the idle count, so no reminder is
                // sent once the fish is gone.
                fishHooked = false;
                break;
        }
    }

    public void OnFishingRodSignal(FishingRodEventType type)
    {
        switch (type)
        {
            case FishingRodEventType.StartReelInWithFish:
            case FishingRodEventType.StartReelInWithoutFish:
                reelingIn = true;
                break;

            case FishingRodEventType.StartAutoReelIn:
            case FishingRodEventType.StopReelIn:
                // Stopping the reel restarts the idle count, so the player gets a full 2.5 seconds
                // again before the reminder. Every reel-in ends in the automatic pull, which also
                // ends the reeling when the button is held past the end and no stop comes.
                reelInIdleTimer = 0;
                reelingIn = false;
                break;
        }
    }

    void Update()
    {
        // The reminder is shown once per hook; the Hook event resets the flag and the timer.
        if (fishHooked && !reelingIn && !reelInWarningShown)
        {
            reelInIdleTimer += Time.deltaTime;
            if (reelInIdleTimer >= reelInIdleWarningTime)
            {
                reelInWarningShown = true;
                // The reminder goes through the same signal as the other hints, so it is shown
                // only if the spawner has a free pool slot.
                FishBehavior.BobberHintSignal.Dispatch(BobberHintType.reelInReminder);
            }
        }
    }
}

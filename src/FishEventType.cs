/// <summary>
/// Fish events from approach and nibble through capture, escape and pull-up.
/// </summary>
public enum FishEventType
{
    Approach,
    Nibble,
    Hook,
    CaptureBegin,
    CaptureStruggle,
    CaptureFatigue,
    CaptureEnd,
    EscapeHook,
    MoveAwayFromSinker,
    PullUpFromWater
}

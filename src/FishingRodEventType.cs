/// <summary>
/// Rod events; ControllerUnhider acts on StartCasting and StopCasting and ignores the rest.
/// </summary>
public enum FishingRodEventType
{
    StartCasting,
    ReleaseLine,
    StartReelInWithoutFish,
    StartReelInWithFish,
    StartAutoReelIn,
    StopReelIn,
    StopCasting,
    HideRod,
    VisibleRod,
    ChangeCasting,
    HookedFish,
    EscapedFish,
    StartBreakAnimation
}

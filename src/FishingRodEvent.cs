using CakewalkIoC.Signal;

/// <summary>
/// These values carry the rod's casting, reel-in and hook changes; this file gives FishingLine,
/// Hook and BobberHintLogic their meanings.
/// </summary>
public enum FishingRodEventType
{
	ChangeCasting,
	StartCasting,
	StopCasting,
	ReleaseLine,
	StartReelInWithoutFish,
	StartReelInWithFish,
	StartAutoReelIn,
	StopReelIn,
	HookedFish,
	EscapedFish,
	StartBreakAnimation,
}

public class FishingRodEvent : Signal<FishingRodEventType>
{
}

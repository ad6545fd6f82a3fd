/// <summary>
/// Four rod sound cues: pre-casting, casting, line release and abort.
/// </summary>
public enum FishingRodSoundEventType
{
	StartPreCasting,
	StartCastingSimple,
	ReleaseLineAdvanded,
	AbortCasting
}

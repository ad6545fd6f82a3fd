/// <summary>
/// The two FishODex sound cues, Select and Close.
/// </summary>
public enum FishODexSoundEventType
{
    Select,
    Close
}

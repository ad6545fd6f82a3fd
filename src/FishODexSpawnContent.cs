/// <summary>
/// Two FishODex content choices: Map, the zero default, and MissionLog.
/// </summary>
public enum FishODexSpawnContent
{
    Map,
    MissionLog
}

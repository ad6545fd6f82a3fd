/// <summary>
/// Four bait kinds; Bait1 comes first, so it is the default value.
/// </summary>
public enum BaitType
{
    Bait1,
    Bait1QuestUpgrade,
    Bait2,
    BaitIAP1
}

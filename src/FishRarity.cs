/// <summary>
/// Two rarity levels; Common is zero and so the default.
/// </summary>
public enum FishRarity
{
    Common,
    Rare
}

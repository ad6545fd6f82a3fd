/// <summary>
/// List of all available fishing line types.
/// </summary>

public enum FishingLineType
{
    /// <summary>
    /// The only member has value 0, which is also the default.
    /// </summary>
    Default
}

/// <summary>
/// List of all available reel types.
/// </summary>
public enum ReelType
{
    /// <summary>
    /// Values are implicit from 0; inserting a member renumbers the later ones.
    /// </summary>
    Reel1,
    Reel2,
    Reel3,
    Reel4
}

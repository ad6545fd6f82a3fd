/// <summary>
/// List of all available bobber types.
/// </summary>

public enum BobberType
{
    /// <summary>
    /// Values are implicit from 0; inserting a member renumbers the later ones.
    /// </summary>
    Bobber1,
    Bobber2,
    Bobber3
}

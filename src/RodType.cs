/// <summary>
/// List of all available rod types.
/// </summary>

public enum RodType
{
    /// <summary>
    /// Values are implicit from 0; inserting a member renumbers the later ones.
    /// </summary>
    Rod1,
    Rod2,
    Rod3
}

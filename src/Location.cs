/// <summary>
/// List of all locations.
/// </summary>

public enum Location
{
    /// <summary>
    /// Each location is one bit, so sets combine with |. None, at 0, is the empty set.
    /// </summary>
    None = 0,
    Beach = 1 << 0,
    Swamp = 1 << 1,
    CherryFalls = 1 << 2,
	Shop01 = 1 << 3,
	SurfShop01 = 1 << 4,
	Cave = 1 << 5,
	River = 1 << 6
}

/// <summary>
/// Star ratings whose numbers equal their counts; zero, the default, matches none.
/// </summary>
public enum FishStar
{
    One = 1,
    Two = 2,
    Three = 3
}

/// <summary>
/// The four swipe directions; Up is zero and the default.
/// </summary>
public enum SwipeDirection
{
    Up,
    Down,
    Left,
    Right
}

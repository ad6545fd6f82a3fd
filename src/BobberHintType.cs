/// <summary>
/// Bobber hint kinds; none comes first and is the zero default.
/// </summary>
public enum BobberHintType
{
    none,
    tooEarly,
    tooLate,
    lineBreak,
    idle,
    reelInReminder,
    castTooLate,
    castTooEarly,
    error,
    noBoat
}

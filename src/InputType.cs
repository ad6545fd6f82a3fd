/// <summary>
/// List of input types.
/// </summary>

public enum InputType
{
    /// <summary>
    /// Values are implicit from 0; appending keeps the existing numbers.
    /// </summary>
    KeyDown,
    KeyHold,
    KeyUp
}

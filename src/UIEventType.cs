/// <summary>
/// Display and Remove drive ControllerUnhider; CrosshairTimer sends StartGaze and StopGaze.
/// </summary>
public enum UIEventType
{
    StartGaze,
    StopGaze,
    Display,
    Remove
}

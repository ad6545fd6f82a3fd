/// <summary>
/// Controller visibility states sent on ControllerUnhider's signal; Hidden is zero, the default.
/// </summary>
public enum ControllerHideEventType {
    Hidden = 0,
    Visible
}

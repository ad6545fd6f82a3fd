// Stand-in for the Google VR SDK: its controller connection states.
/// This is the list of possible states for a Gvr controller.
public enum GvrConnectionState {
  /// <summary>
  /// Error is -1, and Disconnected, at 0, is the default value.
  /// </summary>
  Error = -1,
  Disconnected = 0,
  Scanning = 1,
  Connecting = 2,
  Connected = 3
}

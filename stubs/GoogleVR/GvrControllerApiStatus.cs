// Stand-in for the Google VR SDK: its controller API status values.
/// This is the list of possible status values from the controller API
/// when initializing and returning an updated API status.
public enum GvrControllerApiStatus {
  /// <summary>
  /// Ok is 0, Error is negative, and the other failures are positive.
  /// </summary>
  Error = -1,
  Ok = 0,
  Unsupported = 1,
  NotAuthorized = 2,
  Unavailable = 3,
  ApiServiceObsolete = 4,
  ApiClientObsolete = 5,
  ApiMalfunction = 6,
}

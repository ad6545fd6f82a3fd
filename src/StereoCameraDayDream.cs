using UnityEngine;
using UnityEngine.VR;

#pragma warning disable 618

[RequireComponent(typeof(GvrViewer))]
public class StereoCameraDayDream : MonoBehaviour {
  public enum DisplayMode {
    /// Game display will use only the single main camera, so will not have any stereo properties.
    SingleCamera,
    TwoCameras,
  }

  public DisplayMode displayModeInEditor = DisplayMode.SingleCamera;
#if UNITY_EDITOR
  public DisplayMode displayModeOnDevice = DisplayMode.SingleCamera;
#else
  public DisplayMode displayModeOnDevice = DisplayMode.TwoCameras;
#endif  // UNITY_EDITOR

  // Use this for initialization
  void Start () {
#if UNITY_EDITOR
    DisplayMode mode = displayModeInEditor;
#else
    DisplayMode mode = displayModeOnDevice;
#endif  // UNITY_EDITOR

    GvrViewer viewer = GetComponent<GvrViewer>();
    viewer.VRModeEnabled = mode == DisplayMode.TwoCameras;
  }
}

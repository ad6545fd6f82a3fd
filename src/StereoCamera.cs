using UnityEngine;
using UnityEngine.VR;

public class StereoCamera : MonoBehaviour {
  public enum DisplayMode {
    /// Game display will use only the single main camera, so will not have any stereo properties.
    SingleCamera,
    TwoCameras,
    /// Game display will be stereoscopic side by side.
    SideBySide
  }

  public DisplayMode displayModeInEditor = DisplayMode.SingleCamera;
#if UNITY_EDITOR
  public DisplayMode displayModeOnDevice = DisplayMode.SingleCamera;
#else
  public DisplayMode displayModeOnDevice = DisplayMode.TwoCameras;
#endif  // UNITY_EDITOR

  // Cameras
  Transform centerAnchor;
  Transform leftAnchor;
  Transform rightAnchor;

  void Start() {
#if UNITY_EDITOR
    DisplayMode mode = displayModeInEditor;
#else
    DisplayMode mode = displayModeOnDevice;
#endif  // UNITY_EDITOR

    Camera[] cameras = GetComponentsInChildren<Camera>();
    Camera camera = cameras[0];
    Camera leftCamera = cameras[1];
    Camera rightCamera = cameras[2];

    centerAnchor = camera.transform;
    leftAnchor = leftCamera.transform;
    rightAnchor = rightCamera.transform;

    if (mode == DisplayMode.SideBySide) {
      leftCamera.rect = new Rect(0f, 0f, 0.5f, 1f);
      rightCamera.rect = new Rect(0.5f, 0f, 0.5f, 1f);
    }

    bool hitMode = mode == DisplayMode.SingleCamera;
    camera.enabled = hitMode;
    leftCamera.enabled = rightCamera.enabled = !hitMode;
  }

  void Update() {
    // Update camera positions based on head position
    UpdateCamera(leftAnchor, VRNode.LeftEye);
    UpdateCamera(centerAnchor, VRNode.CenterEye);
    UpdateCamera(rightAnchor, VRNode.RightEye);
  }

  void UpdateCamera(Transform transform, VRNode vrNode) {
    transform.localRotation = InputTracking.GetLocalRotation(vrNode);
    transform.localPosition = InputTracking.GetLocalPosition(vrNode);
  }
}

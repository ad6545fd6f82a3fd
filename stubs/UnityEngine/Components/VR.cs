// Stand-in for the Unity engine (UnityEngine.VR): no headset; every eye reports the head pose that the host sets (rest pose by default).
namespace UnityEngine.VR
{
	public enum VRNode { LeftEye, RightEye, CenterEye }
	public static class InputTracking
	{
		// Not Unity API: the head pose, as the host's headset would track it.
		public static Quaternion HeadRotation = Quaternion.identity;
		public static Vector3 HeadPosition;
		public static Quaternion GetLocalRotation(VRNode node) { return HeadRotation; }
		public static Vector3 GetLocalPosition(VRNode node) { return HeadPosition; }
	}
}

// Stand-in for the Unity engine (UnityEngine.VR): no headset, tracking reports the rest pose.
namespace UnityEngine.VR
{
	public enum VRNode { LeftEye, RightEye, CenterEye }
	public static class InputTracking
	{
		public static Quaternion GetLocalRotation(VRNode node) { return Quaternion.identity; }
		public static Vector3 GetLocalPosition(VRNode node) { return Vector3.zero; }
	}
}

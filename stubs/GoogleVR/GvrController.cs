// Stand-in for the Google VR SDK's GvrController (Daydream controller): the host or a test sets its state.
using UnityEngine;

public static class GvrController
{
	public static GvrConnectionState State { get; set; }
	public static Quaternion Orientation { get; set; } = Quaternion.identity;
	public static bool Recentering { get; set; }
	public static bool Recentered { get; set; }
	public static bool AppButton { get; set; }
	public static bool ClickButton { get; set; }
	public static bool ClickButtonDown { get; set; }
	public static bool ClickButtonUp { get; set; }
	public static bool IsTouching { get; set; }
	public static Vector2 TouchPos { get; set; }
	public static bool TouchDown { get; set; }
	public static bool TouchUp { get; set; }
}

// Stand-in for the Google VR SDK's GvrController (Daydream controller): the host or a test sets its state.
using UnityEngine;

public static class GvrController
{
	public static GvrConnectionState State { get; set; }
	public static Quaternion Orientation { get; set; } = Quaternion.identity;
	public static bool Recentering { get; set; }
	public static bool AppButton { get; set; }
	public static bool ClickButton { get; set; }
	public static bool IsTouching { get; set; }
	public static Vector2 TouchPos { get; set; }

	// One-frame events, as in the SDK: set true, each holds for the next frame only.
	static int recentered = -1, clickDown = -1, clickUp = -1, touchDown = -1, touchUp = -1;
	public static bool Recentered { get { return recentered == Time.frameCount; } set { recentered = Next(value); } }
	public static bool ClickButtonDown { get { return clickDown == Time.frameCount; } set { clickDown = Next(value); } }
	public static bool ClickButtonUp { get { return clickUp == Time.frameCount; } set { clickUp = Next(value); } }
	public static bool TouchDown { get { return touchDown == Time.frameCount; } set { touchDown = Next(value); } }
	public static bool TouchUp { get { return touchUp == Time.frameCount; } set { touchUp = Next(value); } }
	static int Next(bool value) { return value ? Time.frameCount + 1 : -1; }
}

// Stand-in for the Google VR SDK's GvrArmModel: a plain holder of the pose and alpha the host sets.
using UnityEngine;

public class GvrArmModel
{
	public static GvrArmModel Instance { get; set; } = new GvrArmModel();
	public float alphaValue = 1f;
	public Vector3 wristPosition;
	public Quaternion wristRotation = Quaternion.identity;
}

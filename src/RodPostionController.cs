using UnityEngine;

/// <summary>
/// Keeps the rod at the arm model's wrist (plus offset) and takes its fade: RodFader reads
/// alphaValue. The rod's rotation is left to RodRotator.
/// </summary>
public class RodPostionController : MonoBehaviour {

	public Vector3 offset;
	public float alphaValue = 1f;

	void Update() {
		GvrArmModel arm = GvrArmModel.Instance;
		if (arm == null)
			return;

		alphaValue = arm.alphaValue;
		transform.localPosition = arm.wristPosition + offset;
	}
}

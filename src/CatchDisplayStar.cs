/*
 * Records the star's starting local position and scale once, and exposes them as targets so
 * callers can hide the star at zero scale and later snap it back.
 */
using UnityEngine;

public class CatchDisplayStar : MonoBehaviour {
	[HideInInspector]
	public int index;

	Vector3 initialLocalPos;
	Vector3 initialScale;
	bool initialized;


	public Vector3 TargetPosition {
		get {
			return initialLocalPos;
		}
	}

	public Vector3 TargetScale {
		get {
			return initialScale;
		}
	}

	void Awake() {
		// Skipped when InitializeAndHide already ran first, which would otherwise record the
		// zeroed scale as the target.
		if( !initialized ) init();
	}

	// Use this for initialization
	public void InitializeAndHide () {
		if( !initialized ) init();
		transform.localPosition = initialLocalPos;
		transform.localScale = Vector3.zero;
	}

	public void PlaceAtTargetPos() {
		transform.localPosition = initialLocalPos;
		transform.localScale = initialScale;
	}

	private void init() {
		initialLocalPos = transform.localPosition; 	// store the initial position
		initialScale = transform.localScale; 			// store the initial scale
		
		initialized = true;
	}
}

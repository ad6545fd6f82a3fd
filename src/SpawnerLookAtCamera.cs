/*
 * Once on Start, faces the center camera and then turns 90° about its own y axis.
 */
using UnityEngine;

public class SpawnerLookAtCamera : MonoBehaviour {

	public Camera centerCamera;

	void Start () {
		transform.LookAt (centerCamera.transform.position);
		transform.rotation *= Quaternion.Euler (0, 90, 0);
	}
	
}

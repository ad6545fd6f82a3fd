using UnityEngine;

public class FishODexSpawnerBobberRotation : MonoBehaviour {

	private Quaternion startRotation;
	/// <summary>
	/// Degrees per second; changing it at runtime makes the float jump, not accelerate.
	/// </summary>
	public float speed = 10f;
	
	void Start ()
	{
		//Save the orientation in the scene
		startRotation = this.transform.localRotation;
	}
	
	// Update is called once per frame
	void Update ()
	{
		//We keep the initial rotation, and add the speed multiply by the time elapsed
		transform.localRotation = startRotation * Quaternion.Euler (0, speed * Time.timeSinceLevelLoad, 0);
	}
}

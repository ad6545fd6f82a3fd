/*
 * Floats a rigidbody on a flat water plane at waterLevel by adding an upward force and drag in
 * proportion to how much of it is under water.
 */
using UnityEngine;

public class Buoyancy : MonoBehaviour
{
	public float waterLevel;
	public float buoyancy = 2.5f;
	public float airDrag = 2f;
	public float waterDrag = 10f; 
	public Vector3 centerOfMass = new Vector3(0, -.05f, 0);
	[Tooltip("Half the height of the object, for calculating how much of it is submerged")]
	public float floatRadius = .025f;

	private Rigidbody rigidbodyComponent;
	
	private void Awake()
	{
		rigidbodyComponent = GetComponent<Rigidbody>();
		rigidbodyComponent.centerOfMass = centerOfMass;
	}

	public void FixedUpdate()
	{
		float submersion = GetSubmersion();

		Vector3 buoyancyForce = -Physics.gravity * rigidbodyComponent.mass * buoyancy * submersion;
		rigidbodyComponent.AddForce (buoyancyForce);

		rigidbodyComponent.drag = Mathf.Lerp(airDrag, waterDrag, submersion);
	}
	
	private float GetSubmersion()
	{
		float waterHeight = (transform.position.y - floatRadius);
		float distance = waterLevel - waterHeight;

		// Gives the submerged fraction from 0 to 1. With floatRadius 0.025 and waterLevel 0, y =
		// 0.025 gives 0, y = 0 gives 0.5 and y = -0.025 gives 1.
		return Mathf.Clamp01(distance / floatRadius / 2);
	}
}

/*
 * Bends a chain of rod joints by how far the spring is stretched past its maxDistance. Start
 * records firstJoint and each first-child descendant with its rest rotation. Each Update measures
 * the stretch in the rod holder's space and turns its vertical and horizontal parts into per-joint
 * angles, each capped at the max bend divided by the joint count. It then gives every joint the
 * same extra rotation, so the bends add up along the chain.
 */
using System.Collections.Generic;
using UnityEngine;

public class RodBend : MonoBehaviour
{
	public SpringJoint spring;
	public Transform firstJoint;

	public float horizontalBendiness = 3f;
	public float maxHorizontalBend = 20f;

	public float verticalBendiness = 3f;
	public float maxVerticalBend = 10f;

	public float additionalHorizontalBend;
	public float additionalVerticalBend;
	
	private struct Joint
	{
		public Transform transform;
		public Quaternion originalRotation;
	}

	private List<Joint> joints;

	private void Start()
	{
		UpdateJoints();
	}

	private void UpdateJoints()
	{
		joints = new List<Joint>();
		Transform cur = firstJoint;
		do
		{
			joints.Add(new Joint {transform = cur, originalRotation = cur.transform.localRotation});
			// Only the first child is followed, and the chain ends at a transform with no
			// children.
			if (cur.childCount == 0) break;
			cur = cur.GetChild(0);
		} while (true);
	}

	public void Update()
	{
		Transform rodHolder = joints[0].transform.parent;
		Vector3 startPoint = rodHolder.InverseTransformPoint(spring.transform.position);
		Vector3 endPoint = rodHolder.InverseTransformPoint(spring.connectedBody.transform.position);
		Vector3 rodVector = endPoint - startPoint;

		float rodLength = rodVector.magnitude;
		// No bend comes from the spring until the line is longer than maxDistance.
		float stretch = Mathf.Max(0, rodLength - spring.maxDistance);

		Vector3 bendVector = rodVector.normalized*stretch;
		// The vertical part rotates about Z and the horizontal part about Y; the additional bends
		// are split evenly over the joints.
		Quaternion bendRotation = Quaternion.AngleAxis(GetAngle(bendVector.y * verticalBendiness, maxVerticalBend) + (additionalVerticalBend / (float)joints.Count), Vector3.forward)
		                          * Quaternion.AngleAxis(GetAngle(bendVector.z * horizontalBendiness, maxHorizontalBend) + (additionalHorizontalBend / (float)joints.Count), Vector3.up);

		BendRod(bendRotation);
	}

	void BendRod(Quaternion rotationPerJoint)
	{
		int jointCount = joints.Count;
		for(int i = 0; i < jointCount; i++)
		{
			Joint joint = joints[i];
			joint.transform.localRotation = joint.originalRotation * rotationPerJoint;
		}
	}

	private float GetAngle(float bendAmount, float maxBend)
	{
		// Example: maxHorizontalBend 20 over 5 joints caps each joint at 4 degrees. A bendAmount
		// of 0.5 gives -2 degrees, amounts of 1 or more give -4, and a negative amount flips the
		// sign.
		float angle = maxBend / (float)joints.Count;
		return bendAmount < 0
			? Mathf.SmoothStep(0, angle, -bendAmount)
			: -Mathf.SmoothStep(0, angle, bendAmount);
	}
}

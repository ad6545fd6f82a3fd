// Stand-in for the Unity engine (UnityEngine): physics components as plain data holders; Rigidbody integrates gravity, forces, drag and constraints in its FixedUpdate; SpringJoint pulls its bodies together past maxDistance, FixedJoint holds its body to the connected one; Raycast tests BoxCollider shapes.
using System;
namespace UnityEngine
{
	public enum ForceMode { Force = 0, Acceleration = 5, Impulse = 1, VelocityChange = 2 }
	[Flags]
	public enum RigidbodyConstraints { None = 0, FreezePositionX = 2, FreezePositionY = 4, FreezePositionZ = 8, FreezeRotationX = 16, FreezeRotationY = 32, FreezeRotationZ = 64, FreezePosition = 14, FreezeRotation = 112, FreezeAll = 126 }
	public static class Physics
	{
		public static Vector3 gravity = new Vector3(0f, -9.81f, 0f);
		// The nearest enabled BoxCollider on an active object of the mask's layers that the ray enters within maxDistance;
		// a box around the ray's origin is not hit, as in the engine.
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
		{
			hitInfo = new RaycastHit();
			foreach (BoxCollider box in Object.FindObjectsOfType<BoxCollider>())
			{
				if (!box.enabled || (layerMask & (1 << box.gameObject.layer)) == 0) continue;
				Transform t = box.transform;
				Vector3 o = t.InverseTransformPoint(ray.origin) - box.center, d = t.InverseTransformPoint(ray.origin + ray.direction) - box.center - o;
				float enter = float.MinValue, exit = float.MaxValue;
				for (int i = 0; i < 3; i++)
				{
					float h = box.size[i] / 2f;
					if (d[i] == 0f) { if (Mathf.Abs(o[i]) > h) exit = float.MinValue; continue; }
					float a = (-h - o[i]) / d[i], b = (h - o[i]) / d[i];
					enter = Mathf.Max(enter, Mathf.Min(a, b));
					exit = Mathf.Min(exit, Mathf.Max(a, b));
				}
				if (enter >= 0f && enter <= exit && enter <= maxDistance && (hitInfo.collider == null || enter < hitInfo.distance))
				{
					hitInfo.collider = box;
					hitInfo.distance = enter;
				}
			}
			return hitInfo.collider != null;
		}
	}
	public struct RaycastHit
	{
		public Collider collider;
		public float distance;
	}
	public class Rigidbody : Component
	{
		public Vector3 velocity, angularVelocity, centerOfMass;
		public float mass = 1f, drag, angularDrag = 0.05f;
		public bool useGravity = true, isKinematic;
		public RigidbodyConstraints constraints;
		Vector3 acc, dv, angAcc, dav;
		public void AddForce(Vector3 f, ForceMode mode = ForceMode.Force) { Add(ref acc, ref dv, f, mode); }
		public void AddTorque(Vector3 t, ForceMode mode = ForceMode.Force) { Add(ref angAcc, ref dav, t, mode); }
		public void MoveRotation(Quaternion r) { transform.rotation = r; }
		void Add(ref Vector3 a, ref Vector3 d, Vector3 f, ForceMode mode)
		{
			if (isKinematic) return;
			if (mode == ForceMode.Force) a += f / mass;
			else if (mode == ForceMode.Acceleration) a += f;
			else if (mode == ForceMode.Impulse) d += f / mass;
			else d += f;
		}
		void FixedUpdate()
		{
			float dt = Time.deltaTime;
			if (!isKinematic)
			{
				velocity += ((useGravity ? Physics.gravity : Vector3.zero) + acc) * dt + dv;
				velocity *= 1f / (1f + drag * dt);
				angularVelocity = (angularVelocity + angAcc * dt + dav) * (1f / (1f + angularDrag * dt));
				for (int i = 0; i < 3; i++)
				{
					if (((int)constraints & (2 << i)) != 0) velocity[i] = 0f;
					if (((int)constraints & (16 << i)) != 0) angularVelocity[i] = 0f;
				}
				transform.position += velocity * dt;
			}
			acc = dv = angAcc = dav = Vector3.zero;
		}
	}
	public class Collider : Component
	{
		public bool enabled = true;
	}
	public class BoxCollider : Collider
	{
		public Vector3 center, size = Vector3.one;
	}
	public class Joint : Component
	{
		public Rigidbody connectedBody;
		public Vector3 anchor, connectedAnchor;
	}
	public class SpringJoint : Joint
	{
		public float spring = 10f, damper = 0.2f, maxDistance;
		// Past maxDistance pulls the two bodies together with spring times the stretch plus damper times the speed at which they part along the line: a force that each body's Rigidbody integrates in its FixedUpdate (this step, or the next if that ran first); a missing or kinematic body stays put.
		void FixedUpdate()
		{
			Rigidbody own = GetComponent<Rigidbody>();
			if (connectedBody == null) return;
			Vector3 d = connectedBody.transform.position - transform.position, n = d.normalized;
			if (d.magnitude <= maxDistance) return;
			Vector3 f = n * (spring * (d.magnitude - maxDistance) + damper * Vector3.Dot(connectedBody.velocity - (own != null ? own.velocity : Vector3.zero), n));
			connectedBody.AddForce(-f);
			if (own != null) own.AddForce(f);
		}
	}
	// Holds its body, unless kinematic, at the offset from the connected body that it had at its first step, moving at that body's
	// velocity; the connected body is not pulled back (a one-way hold).
	public class FixedJoint : Joint
	{
		[NonSerialized] bool held;
		[NonSerialized] Vector3 offset;
		void FixedUpdate()
		{
			Rigidbody own = GetComponent<Rigidbody>();
			if (connectedBody == null || own == null || own.isKinematic) return;
			Transform c = connectedBody.transform;
			if (!held) { held = true; offset = c.InverseTransformPoint(transform.position); }
			transform.position = c.TransformPoint(offset);
			own.velocity = connectedBody.velocity;
		}
	}
}

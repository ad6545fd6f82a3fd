using UnityEngine;

// controls the individual, but not the focus, behaviour of a swimmer
public struct Swimming
{
	private const float turnSpeed = 2.22f;                    // lower is slower, kinematic only
	private const float physicsTurnSpeed = 25.0f;             // higher is faster, physics only

    /// <summary>
    /// A struct: copies do not share sprinting, targetPoint or minDistance, so updates must go
    /// through the same stored value.
    /// </summary>
    public readonly Transform transform; // 3d transform
	public Vector2 targetPoint;	// 2d target point
	private bool sprinting;     // should it sprint or stop and jump?
	public float minDistance;   // the min distance of target when to slow down

	// construct
	public Swimming(Transform swimmingObject, Vector2 targetPoint)
	{
		this.transform = swimmingObject;
		this.targetPoint = targetPoint;
		this.sprinting = true;
		this.minDistance = 5.0f;
	}

	// kinematic update, maxSpeed defines how fast it can swim
	public void UpdateKinematic(float maxSpeed)
	{
		// get angle deltas
        float wantedRotation, speedFactor;
        CalculateDeltas(out wantedRotation, out speedFactor);
		// True only while outside minDistance; IsSlowingDown reads the value from the last update.
		sprinting = (speedFactor >= 1.0f);
		
		// turn towards the target and calculate look position
		float currentRotation = transform.rotation.eulerAngles.y;
		float rotationDelta = Mathf.DeltaAngle(currentRotation, wantedRotation);
		// Step is proportional to the remaining angle, so turning eases out. At 90 degrees off and
		// dt 0.02: 90 * 0.02 * 2.22 ≈ 4 degrees.
		float deltaRotationSpeed = Mathf.Abs(rotationDelta) * Time.deltaTime * turnSpeed;
        currentRotation = Mathf.MoveTowardsAngle(currentRotation, wantedRotation, deltaRotationSpeed);
		transform.rotation = Quaternion.Euler(0.0f, currentRotation, 0.0f);

		// move forward (no physics this time)
		float progress = speedFactor * maxSpeed * Time.deltaTime;
		float radAngle = currentRotation * Mathf.Deg2Rad;
		// Yaw 0 faces +z; sin for x and cos for z match the Atan2(x, y) heading in
		// CalculateDeltas.
		transform.position += new Vector3(Mathf.Sin(radAngle) * progress, 0.0f, Mathf.Cos(radAngle) * progress);
	}

	// physics version of update, turnSpeed and speed is now the torque and force
	public void UpdatePhysics(Rigidbody body, float maxForce)
	{
		// get rotation deltas
		float currentRotation = transform.rotation.eulerAngles.y;
		float wantedRotation, speedFactor;
        CalculateDeltas(out wantedRotation, out speedFactor);
		sprinting = (speedFactor >= 1.0f);
        
        // turn towards the target, modify movement according to angular offset
        currentRotation = Mathf.MoveTowardsAngle(currentRotation, wantedRotation, physicsTurnSpeed);
        // The 25 degree step is per call and not scaled by time, so the turn rate follows how
        // often this is called.
        body.MoveRotation(Quaternion.Euler(0.0f, currentRotation, 0.0f));
		// Uses the forward from before this rotation, scaled down by speedFactor near the target.
		body.AddForce(transform.forward * speedFactor * maxForce);
		
		// debug
		Debug.DrawLine(transform.position, new Vector3(this.targetPoint.x, transform.position.y, 
			this.targetPoint.y), sprinting ? Color.yellow : Color.gray);
	}

	// false if sprinting, only in slowed down state you may jump
	public bool IsSlowingDown()
	{
		return !this.sprinting;
	}

	// helper to transform a 3D position to a 2D one
	public static Vector2 PositionTo2D(Vector3 p)
    {
		// The Vector2's y holds world z; height is dropped.
		return new Vector2(p.x, p.z);
    }

	// helper to transform a 3D position to a 2D one
	private Vector2 GetCurrentPosition()
    {
		Vector3 p = this.transform.position;
		return new Vector2(p.x, p.z);
    }

	// calculates the wanted rotation and the speed factor towards the target point
	private void CalculateDeltas(out float wantedRotation, out float speedFactor)
    {
		Vector2 deltaPoint = this.targetPoint - this.GetCurrentPosition();
		// Atan2(x, y) measures from +z towards +x, matching Unity yaw; at the target itself it
		// gives 0.
		wantedRotation = Mathf.Atan2(deltaPoint.x, deltaPoint.y) * Mathf.Rad2Deg;

		// calculate speed factor depending on position, make the character sprint if far away from target
		float sqrDist = deltaPoint.sqrMagnitude;
		// Comparing squared distances skips the square root on the far-away path. With minDistance
		// 0 this branch always returns.
		if (sqrDist >= this.minDistance * this.minDistance)
        {
			speedFactor = 1.0f;
			return;
        }

		// scale between 0 and 1 if in close proximity
		float distance = Mathf.Sqrt(sqrDist);
		// Linear slowdown, e.g. minDistance 5 and distance 2 give 0.4; it reaches 0 at the target.
		speedFactor = distance / this.minDistance;
	}
}

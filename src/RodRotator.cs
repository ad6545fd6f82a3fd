/*
 * Each fixed step while the GvrController is connected and the rotator is enabled, turns this
 * object to the controller orientation, either directly or smoothed.
 */
using UnityEngine;

public class RodRotator : MonoBehaviour
{
    public bool lerpRotation = default;
    public Vector3 minRotation = new Vector3(-90, -180, -180);
    public Vector3 maxRotation = new Vector3(90, 180, 180);
    private Vector3 directionAlongWater = default;
    private Vector3 axis = default;
    protected Vector3 rodStartRotation;
    private bool active = true;

    protected void Start()
    {
        rodStartRotation = transform.transform.position;
    }

    protected void FixedUpdate()
    {
        if (GvrController.State != GvrConnectionState.Connected)
            return;
        if (!active)
            return;
        Quaternion rotation = transform.rotation;
        rotation = GvrController.Orientation;
        if (lerpRotation)
        {
            // The slerp factor is 1, a snap, for gaps up to 8 degrees and 0.1 for larger ones,
            // e.g. a 20 degree gap closes by a tenth per fixed step.
            float rotationLerpTime = 1.0f;
            if (Quaternion.Angle(rotation, transform.rotation) > 8.0f)
                rotationLerpTime = 0.1f;
            transform.rotation = Quaternion.Slerp(transform.rotation, rotation, rotationLerpTime);
        }
        else
            transform.rotation = rotation;
    }

    public void EnableRotator(bool state)
    {
        active = state;
    }
}

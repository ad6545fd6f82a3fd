using RGCommon;
using UnityEngine;

public class RodTip : MonoBehaviour
{
    Vector3 positionLastFrame;
    Vector3 positionThisFrame;

    void Update()
    {
        // The previous position is kept from the last Update, so both values lag by one frame's
        // order of execution.
        positionLastFrame = positionThisFrame;
        positionThisFrame = transform.position;
    }

    /// <summary>
    /// Gets direction the tip of the rod has moved compared to last frame. 
    /// Direction is normalized.
    /// </summary>
    public Vector3 NormalizedDirectionOfTipBetweenFrames()
    {
        // The small upward offset keeps the result non-zero and points it up when the tip has not
        // moved.
        return (positionThisFrame + new Vector3(0, 0.01f, 0) - positionLastFrame).normalized;
    }
}

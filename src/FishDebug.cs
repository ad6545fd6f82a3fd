/*
 * Each frame writes the fish's species name and current state class into this object's TextMesh
 * and points the label along the camera's line of sight to it.
 */
using UnityEngine;

public class FishDebug : MonoBehaviour {

    public FishBehavior behavior;

    // Update is called once per frame
    void Update ()
    {
        TextMesh textMesh = GetComponent<TextMesh>();
        textMesh.text = behavior.GetDebugInfo();
        transform.forward = transform.position - Camera.main.transform.position;
    }
}

using UnityEngine;

public class RotateSpawnerBackplate : MonoBehaviour {
    public float speed = 10f;
    private Quaternion startRotation;
	// Use this for initialization
	void Start () {
        startRotation = transform.localRotation;
	}
	
	// Update is called once per frame
	void Update () {
        // The angle comes from level time, so speed 10 gives 90 degrees about X after 9 seconds.
        transform.localRotation = startRotation * Quaternion.Euler(speed * Time.timeSinceLevelLoad, 0, 0); ;
	}
}

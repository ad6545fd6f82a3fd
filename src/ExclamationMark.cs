using UnityEngine;

/// <summary>
/// A class for the exclamation that appears above a character's head when you can interact with him or her.
/// </summary>
public class ExclamationMark : MonoBehaviour {

	/// <summary>
	/// The speed at which the exclamation wiggles back and forth.
	/// </summary>
	public float wiggleSpeed;

	/// <summary>
	/// The magnitude of the wiggling.
	/// </summary>
	public float wiggleMagnitude;

	public Camera CenterCamera { get; set; }

	private Vector3 wiggleAxis;

	// Use this for initialization
	void Start () 
	{
		wiggleAxis = Vector3.forward;
	}

	void Update()
	{
		// The rotation rate follows a sine wave, so the mark swings back and forth around the
		// forward axis.
		transform.Rotate(wiggleAxis, Mathf.Sin(Time.timeSinceLevelLoad * wiggleSpeed)*Time.deltaTime*wiggleMagnitude);
	}
		
}

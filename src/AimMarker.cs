/*
 * Scales an aim marker by its distance from the world origin with a sine wobble. During the
 * Tutorial01 quest state it also attaches a tutorial arrow above the marker. The arrow is spawned
 * in Start, or again on enable if it is gone, and destroyed when the tutorial reaches
 * WaitForAttraction or FailReelin.
 */
using CakewalkIoC.Injection;
using UnityEngine;

public class AimMarker : MonoBehaviour {
	public GameObject tutorialArrowPrefab;
	public Vector3 tutorialArrowOffset = new Vector3(0f,0.15f,0f);
	public Vector3 tutorialArrowScale = new Vector3(1.2f,1.2f,1.2f);
	Vector3 startScale;
	GameObject tutorialArrow;
	[Dependency]
	public Quest Quest{ get; set;}

	bool startHasRun;

	public float distanceScaleFactor = 0.3f;
	private Vector3 distanceMeasurePoint = new Vector3(0f,0f,0f);

	public float wobbleSpeed = 10f;
	public float wobbleMagnitude = 0.1f;

	// Use this for initialization
	void Start () {
		this.Inject ();
		startScale = transform.localScale;
		Tutorial.StateChangeSignal.AddListener(OnTurorialNotification);
		// Quest is only set after Inject above.
		if(Quest.CurrentState.Id == "Tutorial01"){
			SpawnTutorialArrow ();
		}
		startHasRun = true;
	}

	/// <summary>
	/// Skips the first enable, which runs before Start has stored startScale, and afterwards resets
	/// the scale and spawns the tutorial arrow again if it was destroyed.
	/// </summary>
	void OnEnable(){
		if (startHasRun) {
			transform.localScale = startScale;
			if(Quest.CurrentState.Id == "Tutorial01" && tutorialArrow == null){
				SpawnTutorialArrow ();
			}
		}
	}
	
	// Update is called once per frame
	void Update () {
		float distance = Vector3.Distance (distanceMeasurePoint, transform.position);
		// Example: startScale 1, distance 5 and factor 0.3 give a scale of 1.5. With
		// wobbleMagnitude 0.1 the next line varies that between 1.35 and 1.65.
		transform.localScale = startScale * distance * distanceScaleFactor;
		transform.localScale = transform.localScale * (1f + Mathf.Sin (Time.timeSinceLevelLoad * wobbleSpeed) * wobbleMagnitude);
	}

	void OnTurorialNotification(TutorialStateType eventType){
		switch(eventType){
			case(TutorialStateType.WaitForAttraction):
				Destroy (tutorialArrow);
				break;	
			case(TutorialStateType.FailReelin):
				Destroy (tutorialArrow);
				break;
		}
	}

	void SpawnTutorialArrow(){
		tutorialArrow = (GameObject)Instantiate (tutorialArrowPrefab, transform.position + tutorialArrowOffset, Quaternion.identity);
		tutorialArrow.transform.localScale = tutorialArrowScale;
		// Parenting keeps the arrow on the marker as it moves and scales.
		tutorialArrow.transform.parent = transform;
	}

	void OnDestroy(){
        // The listener is removed only when the signal exists.
        if (Tutorial.StateChangeSignal != null)
        {
            Tutorial.StateChangeSignal.RemoveListener(OnTurorialNotification);
        }
	}
}

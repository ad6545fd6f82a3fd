/*
 * Slides a location's map label forward when its location is gazed and back when not, taking the
 * location from the MapGazeEventButton on the same object. UpdateLocationEnabled turns off the
 * collider and label for unlicensed locations and pins the label forward for the current one.
 */
using UnityEngine;
using RGCommon;


public class MapLabelButton : MonoBehaviour, ILocationEnabled, ILocationMenuItem {

	private bool isCurrentLocation;
	private Transform label;
	private Vector3 originalLabelPos;
	private Vector3 highlightedLabelPos;
	private Location location;
	private Collider coll;

	private void Awake(){
		label = Find.ChildByName(this, "Label").transform;
		originalLabelPos = label.localPosition;
		// The highlight moves the label 40 units toward −z.
		highlightedLabelPos = originalLabelPos + new Vector3 (0, 0, -40f);

		location = Find.ComponentOnGameObject<MapGazeEventButton> (this).location;
		coll = Find.ComponentOnGameObject<Collider> (this);
		// Starts at the resting position, since isCurrentLocation is still false here.
		Hide ();
	}
	
	public void Show (){
		// The current location's label stays highlighted, so gaze leaves it alone.
		if (!isCurrentLocation) {
			LeanTween.cancel (label.gameObject);
			LeanTween.moveLocal (label.gameObject, highlightedLabelPos, 0.15f).setEase (LeanTweenType.easeOutBounce);
		}
	}

	public void Hide (){
		if (!isCurrentLocation) {
			LeanTween.cancel(label.gameObject);
			LeanTween.moveLocal (label.gameObject, originalLabelPos, 0.15f).setEase (LeanTweenType.easeOutBounce);
		}
	}

	public Location GetLocation(){
		return location;
	}

	public void UpdateLocationEnabled(bool isEnabled, Location currentLocation){
		
		coll.enabled = isEnabled;
		label.gameObject.SetActive (isEnabled);

		isCurrentLocation = currentLocation == location;
		if (isCurrentLocation) {
			LeanTween.cancel (label.gameObject);
			label.localPosition = highlightedLabelPos;
		}

		// Also tells the gaze button, which then reports itself as not selectable.
		Find.ComponentOnGameObject<MapGazeEventButton> (this).SetIsCurrentLocation (isCurrentLocation);
	}

	private void OnDestroy(){
		LeanTween.cancel (label.gameObject);
	}

	GameObject ILocationMenuItem.gameObject {
		get {
			return gameObject;
		}
	}
}

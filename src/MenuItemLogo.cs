/*
 * Logo for one location that fades in on gaze and fades out and deactivates on gaze end; the
 * current location's logo is never shown.
 */
using UnityEngine;
using UnityEngine.UI;
using RGCommon;

public class MenuItemLogo : MonoBehaviour, ILocationEnabled, ILocationMenuItem {

	public Location location;
	private Image logo;
	private bool isCurrentLocation;

	void Start () {
		logo = Find.ComponentOnGameObject<Image> (this);
		// Starts transparent and inactive; Show activates it first so the tween can run.
		logo.color = new Color (1, 1, 1, 0);
		gameObject.SetActive (false);
	}

	public void Show(){
		if (!isCurrentLocation) {
			gameObject.SetActive (true);
			LeanTween.cancel(gameObject);
			// Fades from the current alpha to 1 over 0.4 s after a 0.1 s delay.
			LeanTween.value (gameObject, logo.color.a, 1, 0.4f).setOnUpdate (SetAlpha).setDelay (0.1f);
		}
	}

	public void Hide(){
		LeanTween.cancel(gameObject);
		// Deactivates only after the fade completes, even for the current location.
		LeanTween.value (gameObject, logo.color.a, 0, 0.4f).setOnUpdate (SetAlpha).setOnComplete (() => gameObject.SetActive (false));
	}

	public Location GetLocation(){
		return location;
	}

	private void SetAlpha(float value){
		logo.color = new Color (1, 1, 1, value);
	}

	public void UpdateLocationEnabled(bool hasLicense, Location currentLocation){
		isCurrentLocation = location == currentLocation;
	}

	GameObject ILocationMenuItem.gameObject {
		get {
			return gameObject;
		}
	}

}

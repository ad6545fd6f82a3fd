/*
 * Shows or hides its object from the map's licence check, by its location's licence state, its
 * locked state, or whether it is the current location.
 */
using UnityEngine;

public class LocationStatusVisibility : MonoBehaviour, ILocationEnabled {

	public enum Condition{
		ShowIfUnlocked,
		ShowIfLocked,
		ShowIfCurrent
	}

	public Condition VisibleCondition;
	public Location Location;

	public Location GetLocation ()
	{
		return this.Location;
	}

	public void UpdateLocationEnabled (bool isEnabled, Location currentLocation)
	{
		// Only one condition applies; the licence flag is ignored for ShowIfCurrent.
		if (VisibleCondition == Condition.ShowIfCurrent) {
			gameObject.SetActive ( currentLocation == Location );
		} else if (VisibleCondition == Condition.ShowIfUnlocked) {
			gameObject.SetActive (isEnabled);
		} else if (VisibleCondition == Condition.ShowIfLocked) {
			gameObject.SetActive (!isEnabled);
		}
	}

}

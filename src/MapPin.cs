/*
 * Swaps the pin image to the you-are-here sprite when its location, read from the
 * LocationStatusVisibility on the same object, is the current one.
 */
using UnityEngine;
using UnityEngine.UI;
using RGCommon;

public class MapPin : MonoBehaviour, ILocationEnabled {

	public Sprite YouAreHereDot;
	private Location myLocation;
	private Image img;

	private void Awake(){
		myLocation = Find.ComponentOnGameObject<LocationStatusVisibility> (this).Location;
		img = Find.ComponentOnGameObject<Image> (this);
	}

	public Location GetLocation ()
	{
		return myLocation;
	}

	public void UpdateLocationEnabled (bool isEnabled, Location currentLocation)
	{
		// Other locations keep their sprite; the gaze button is only ever set current here.
		if (currentLocation == myLocation) {
			img.sprite = YouAreHereDot;
			Find.ComponentOnGameObject<MapGazeEventButton> (this).SetIsCurrentLocation (true);
		}

	}

}

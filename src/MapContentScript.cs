/*
 * Coordinates the map menu: in Awake it listens to the event signal of every MapGazeEventButton
 * below it and, on gaze, shows or hides the menu items that match the gazed location. Selecting a
 * location maps it to a scene name and asks for that scene to load unless it is already active. On
 * each enable it works out the current location from the active scene and tells every
 * ILocationEnabled child whether its location is licensed.
 */
using UnityEngine;
using System.Collections;
using static LoadScene;
using RGCommon;
using System;
using UnityEngine.SceneManagement;
using System.Collections.Generic;
using CakewalkIoC;
using CakewalkIoC.Injection;

public class MapContentScript : MonoBehaviour {

	public LocationSceneMapping[] locationToSceneMapping;

	[Dependency]
	public InventoryManager InvManager{ get; set; }

	private GuiMapEvent[] guiMapEvents;
	private ILocationMenuItem[] menuItems;	
	/// <summary>
	/// Location whose items are shown, or Location.None when nothing is gazed.
	/// </summary>
	private Location currentFocusLocation;

	void Awake () {
		this.Inject ();

		menuItems = GetComponentsInChildren<ILocationMenuItem> ();
		MapGazeEventButton[] gazeButtons = GetComponentsInChildren<MapGazeEventButton> ();
		guiMapEvents = new GuiMapEvent[gazeButtons.Length];
		for (int i = 0; i < gazeButtons.Length; i++) {
			guiMapEvents [i] = gazeButtons [i].guiMapEvent;
			guiMapEvents [i].AddListener (OnGuiMapEvent);
		}
	}
	

	private void OnEnable(){
		StartCoroutine (UpdateEnabledLocations ());
	}

	private Location getLocationFromButton(MapLabelButton btn){
		MapGazeEventButton button = btn.gameObject.GetComponent<MapGazeEventButton> ();
		return button.location;
	}

	private void OnGuiMapEvent(GuiMapEventType type, Location loc){

		switch (type) {

		case GuiMapEventType.StartGaze:
			// Gazing B without a StopGaze for A first hides A, so only one location is shown at a
			// time.
			if (currentFocusLocation != Location.None && currentFocusLocation != loc) {
				HideLocation (currentFocusLocation);
			}
			currentFocusLocation = loc;
			ShowLocation (loc);
			break;

		case GuiMapEventType.StopGaze:
			if (currentFocusLocation != Location.None) {
				HideLocation (currentFocusLocation);
			}
			currentFocusLocation = Location.None;
			break;
		case GuiMapEventType.Select:
			string sceneName = GetSceneNameFromLocation (loc);
			// Unmapped locations come back as an empty string from GetSceneNameFromLocation.
			if (sceneName.Equals (String.Empty)) {
				Debug.LogError ("Scene name for location " + loc + " is not mapped!");
			} else {
				string currentScene = SceneManager.GetActiveScene ().name;
				// Reselecting the active scene's location does nothing.
				if (sceneName == currentScene)
					return;
				LoadSceneSignal.Dispatch (sceneName);
			}
			break;
		}
	}

	private void ShowLocation(Location loc){
		for (int i = 0; i < menuItems.Length; i++) {
			if (menuItems [i].GetLocation () == loc) {
				menuItems [i].Show ();
			}
		}
	}

	private void HideLocation(Location loc){
		for (int i = 0; i < menuItems.Length; i++) {
			if (menuItems [i].GetLocation () == loc) {
				menuItems [i].Hide ();
			}
		}
	}
	/// <summary>
	/// Returns the first match in mapping order, so a duplicated location uses its earliest entry.
	/// </summary>
	public string GetSceneNameFromLocation(Location loc){

		for (int index = 0; index < locationToSceneMapping.Length; ++index) {

			if (locationToSceneMapping [index].location == loc) {
				return locationToSceneMapping [index].sceneName;
			}
		}

		return string.Empty;
	}

	private Location GetLocationFromSceneName (string currentScene)
	{

		for (int index = 0; index < locationToSceneMapping.Length; ++index) {

			if (locationToSceneMapping [index].sceneName == currentScene) {
				return locationToSceneMapping [index].location;
			}
		}

		// Scenes missing from the mapping count as Beach.
		return Location.Beach;
	}

	private IEnumerator UpdateEnabledLocations(){

		// Waits one frame before reading the scene and the children.
		yield return null;

		string sceneName = SceneManager.GetActiveScene ().name;
		Location currentLocation = GetLocationFromSceneName (sceneName);

		// Without includeInactive, inactive children are skipped.
		ILocationEnabled[] locs = GetComponentsInChildren<ILocationEnabled> ();
		for (int i = 0; i < locs.Length; i++) {

			bool hasLicence = HasLicenceForLocation (locs [i].GetLocation ());
			locs [i].UpdateLocationEnabled (hasLicence, currentLocation);

		}
	}

	private bool HasLicenceForLocation(Location loc){
		// A licence counts if either list has it; the durable check uses the lower-case enum name,
		// e.g. Beach gives "beach".
		return InvManager.Inventory.Licenses.Contains (loc) || InvManager.DurableInventory.ContainsItem(loc.ToString().ToLower());
	}

	private void OnDestroy (){
		// Removes the listener from each signal collected in Awake.
		for (int i = 0; i < guiMapEvents.Length; i++) {
			if (guiMapEvents [i] != null)
				guiMapEvents [i].RemoveListener (OnGuiMapEvent);
		}
		guiMapEvents = null;
		menuItems = null;
	}

}

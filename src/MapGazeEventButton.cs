/*
 * Base map button: gaze start, gaze end and selection are each sent as a GuiMapEvent with its
 * location, and start and select also go to the FishODex signal.
 */
using UnityEngine;
using CakewalkIoC.Injection;

public class MapGazeEventButton : GazeButton {

	public Location location;

	[HideInInspector]
	public GuiMapEvent guiMapEvent = new GuiMapEvent();

	private bool isCurrentLocation;

	[Dependency]
	public FishODexEvent FishODexSignal{ get; set; }

	public override void OnStartGaze ()
	{
		FishODexSignal.Dispatch (FishODexEventType.ItemHover, gameObject.transform);
		guiMapEvent.Dispatch (GuiMapEventType.StartGaze, location);
	}

	public override void OnStopGaze ()
	{
		guiMapEvent.Dispatch (GuiMapEventType.StopGaze, location);
	}

	public override GazeButton.PostSelectAction OnSelect (GameObject obj)
	{
		guiMapEvent.Dispatch (GuiMapEventType.Select, location);
		FishODexSignal.Dispatch (FishODexEventType.ItemSelect, gameObject.transform);
		return GazeButton.PostSelectAction.Restart;
	}

	public void SetIsCurrentLocation(bool isCurrent){
		isCurrentLocation = isCurrent;
	}

	/// <summary>
	/// Set by MapLabelButton or MapPin, so the current location is shown as not selectable.
	/// </summary>
	public override bool FakeShowAsNotSelectable ()
	{
		return isCurrentLocation;
	}

}

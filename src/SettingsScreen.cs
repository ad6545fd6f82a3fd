using UnityEngine;
using CakewalkIoC.Signal;

/// <summary>
/// The phone's settings page. SoundManager carries out its sound settings; leaving the page saves
/// them.
/// </summary>
public class SettingsScreen : MonoBehaviour {

	public static Signal<SoundSettingsEventType> SoundSettingsSignal = new Signal<SoundSettingsEventType>();

	void OnDisable() {
		SoundSettingsSignal.Dispatch(SoundSettingsEventType.SavePersistantSettings);
	}
}

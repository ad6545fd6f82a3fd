using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The settings page's switch for the music (musicBtn) or the sounds: selecting it mutes them or
/// unmutes them, and saves the choice; its glow shows while they are on.
/// </summary>
public class SoundSettingsButton : ButtonEffect {

	public bool musicBtn;
	public Image selectedGlow;

	private bool Muted{
		get{
			return musicBtn ? SoundManager.MusicMuted : SoundManager.SoundsMuted;
		}
	}

	private void OnEnable(){
		selectedGlow.gameObject.SetActive (!Muted);
	}

	public override GazeButton.PostSelectAction OnSelect (GameObject obj){
		if (musicBtn)
			SettingsScreen.SoundSettingsSignal.Dispatch (Muted ? SoundSettingsEventType.UnmuteMusic : SoundSettingsEventType.MuteMusic);
		else
			SettingsScreen.SoundSettingsSignal.Dispatch (Muted ? SoundSettingsEventType.UnmuteSounds : SoundSettingsEventType.MuteSounds);
		// Saved at once, so the choice holds when the game quits on this page.
		SettingsScreen.SoundSettingsSignal.Dispatch (SoundSettingsEventType.SavePersistantSettings);
		OnEnable ();
		return base.OnSelect (obj);
	}
}

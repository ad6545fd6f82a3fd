using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The settings page's switch for the music (musicBtn) or the sounds: selecting it mutes them or
/// unmutes them; its glow shows while they are on.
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
		OnEnable ();
		return base.OnSelect (obj);
	}
}

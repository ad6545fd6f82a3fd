using CakewalkIoC.Injection;
using CakewalkIoC.Signal;
using UnityEngine;

/// <summary>
/// A class that listens for speech events and outputs them directly.
/// There is one of these components per talking character.
/// </summary>
public class SpeechPlayback : DialogView
{
	/// <summary>
	/// A unique ID for the speaker ID that this component is responsible for, distinct from their name and internal to the system.
	/// </summary>
	[Tooltip("Unique ID for this character, for internal use, not visible to user")]
	public string characterId;

	/// <summary>
	/// The audio source that plays the spoken lines.
	/// </summary>
	public AudioSource audioSource;

	/// <summary>
	/// If you write an AudiVisualizer, drag it here and it will be notified after each update.
	/// </summary>
	public AudioVisualizer audioVisualizer;

	/// <summary>
	/// A signal that notifies other parts of the system of changes to dialogue event notifications
	/// </summary>
	public static Signal<SpeechEventType> SpeechAudioNotification = new Signal<SpeechEventType>();

	/// <summary>
	/// Silent and Stopped both end playback; Stopped marks a clip that ended on its own, and Silent
	/// marks a finished fade or an interrupt with nothing playing.
	/// </summary>
	private enum PlaybackState { Silent, Playing, FadingOut, Stopped }
	private PlaybackState playbackState;

	private float defaultVolume;
	private const float frameInterval = (1f/60f); // Delay in seconds between frames for audio clip
	/// <summary> 
	/// Delay in seconds before starting playback, so you have a chance to read the next piece of text after displacing from the previous piece
	/// </summary>
	[Tooltip("Delay before starting sound")]
	public float predelay = 0.5f;

	/// <summary>
	/// The speed at which the fade happens as the sound effect plays down
	/// </summary>
	public float fadeOutSpeed = 2.0f;

	private float predelayLeft;
	private AudioClip nextClip;
	private TextAsset speechData; // Breakdown of sound data into frames for purposes of visualization

	private void Start()
	{
		this.Inject();
		playbackState = PlaybackState.Silent;
		defaultVolume = audioSource.volume;
	}

	private void Interrupt()
	{
		// Only a Playing source fades out and sends Stop; in any other state it goes straight to
		// Silent without a signal.
		if(playbackState == PlaybackState.Playing)
		{
			playbackState = PlaybackState.FadingOut;
			//notify the rest of the system of change of notification
			SpeechAudioNotification.Dispatch(SpeechEventType.Stop);
		}
		else
		{
			playbackState = PlaybackState.Silent;
		}
	}

	/// <summary>
	/// Load what the system is supposed to say
	/// </summary>
	/// <param name="line">Line.</param>
	/// <param name="context">Context.</param>
	public override void Say(Dialog.Line line,  LineContext context)
	{
		if(line.speaker != characterId) //Ending his or her turn for that character
		{
			Interrupt();
			return;
		}
																									
		// Each line needs an audio clip named by its id; if it is missing, the state is left
		// unchanged and the line is silent.
		AudioClip soundEffect = (AudioClip)Resources.Load("Dialog/Sound/" + line.id);
		if(soundEffect == null)
		{
			Debug.LogWarning("Audio clip not found for line " + line.id);
			return;
		}

		// The loudness data is optional; when it is null, UpdateVisualizer reports zero loudness.
		speechData = (TextAsset)Resources.Load("Dialog/Animation/" + line.id + "Animation");

		playbackState = PlaybackState.Playing;

		// Adds the same one-second first-line delay as the speech bubble, so the voice starts
		// about when the text does. For example, 0.5 + 1.0 = 1.5 s.
		predelayLeft = predelay + (context.isFirst ? 1.0f : 0.0f);
		nextClip = soundEffect; //whatever we load in from the Resources
	}
	
	/// <summary>
	/// Response to no one speaking
	/// </summary>
	public override void Clear()
	{
		Interrupt();
	}
	
	private void LateUpdate()
	{

		if(playbackState == PlaybackState.FadingOut)
		{
			UpdateWhenFadingOut();
		}
		else if(playbackState == PlaybackState.Playing)
		{
			UpdateWhenPlaying();
		}

	}
	
	private void UpdateWhenFadingOut()
	{
		if(FadeOut()){
			playbackState = PlaybackState.Silent;
			if(audioVisualizer != null)
			{
				audioVisualizer.UpdateLoudness(0f);
			}
		}
		else
		{
			UpdateVisualizer();
		}
	}
	
	private void UpdateWhenPlaying()
	{
		if(predelayLeft > 0.0f)
		{
			// During the predelay, any clip still playing fades, so a new line cuts off the
			// previous one smoothly.
			FadeOut();
			predelayLeft -= Time.deltaTime;
			if(predelayLeft <= 0.0f)
			{
				audioSource.clip = nextClip;
				// Restores the full volume, since FadeOut may have lowered it.
				audioSource.volume = defaultVolume;
				audioSource.Play();
				//notify these by signal that there is change of notification via a signal
				SpeechAudioNotification.Dispatch(SpeechEventType.Start);
			}
		}
		else if(!audioSource.isPlaying)
		{
			SpeechAudioNotification.Dispatch(SpeechEventType.Stop);
			playbackState = PlaybackState.Stopped;
		}
		UpdateVisualizer();
	}
	
	private bool FadeOut()
	{
		float volume = Mathf.Max(0f, audioSource.volume - (fadeOutSpeed * Time.deltaTime));
		audioSource.volume = volume;
		// Mathf.Max clamps the volume at exactly 0, so this equality comparison does become true.
		return (volume == 0);
	}
	
	private void UpdateVisualizer()
	{
		if(audioVisualizer == null)
		{
			return;
		}
	
		float currentFrame;
		if(audioSource.isPlaying)
		{
			float soundTime = audioSource.time;
			// One byte per 1/60 s of audio. For example, at 0.5 s the frame is 30.
			int frame = (int)(soundTime / frameInterval);
			if(speechData == null || frame >= speechData.bytes.Length)
			{
				currentFrame = 0.0f;
			}
			else
			{
				// Bytes are scaled so that 127 maps to 1.0; larger byte values give more than 1.
				currentFrame = (float)speechData.bytes[frame] / 127f;
			}
		}
		else
		{
			currentFrame = 0.0f;
		}

		// Scaling by the current volume ratio makes the meter fall together with a fade.
		audioVisualizer.UpdateLoudness(currentFrame * audioSource.volume / defaultVolume);
	}
	
	/// <summary>
	/// An Abstract class that an AudioVisualizer would inherit from.
	/// </summary>
	public abstract class AudioVisualizer : MonoBehaviour
	{
		public abstract void UpdateLoudness(float loudness);
	}
}

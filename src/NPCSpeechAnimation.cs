/*
 * Plays an NPC's talking and idle animations in step with speech playback, setting the Animator's
 * Talk trigger when speech starts and Idle when it stops.
 */
using UnityEngine;

using CakewalkIoC.Injection;

public class NPCSpeechAnimation : MonoBehaviour 
{
	Animator NPCAnimator;

	void Start () 
	{
		IoCExtentions.Inject (this);

		SpeechPlayback.SpeechAudioNotification.AddListener (OnSpeechNotification);

		NPCAnimator = RGCommon.Find.ComponentOnGameObject<Animator> (this);
	}

	void OnSpeechNotification (SpeechEventType eventType) 
	{
		switch (eventType)
		{
			case SpeechEventType.Start:
				NPCAnimator.SetTrigger("Talk");
				break;
			case SpeechEventType.Stop:
				NPCAnimator.SetTrigger("Idle");
				break;
			// Other speech events leave the animation unchanged.
			default:
				break;
		}
	}

	void OnDestroy () 
	{
		SpeechPlayback.SpeechAudioNotification.RemoveListener (OnSpeechNotification);
	}
}

// Stand-in for the Unity engine (UnityEngine, UnityEngine.Audio): audio as plain data holders; nothing is heard.
using System.Collections.Generic;
namespace UnityEngine
{
	public class AudioClip : Object { }
	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1f, time;
		public bool isPlaying;
		public void Play() { isPlaying = true; time = 0f; }
		public void Stop() { isPlaying = false; }
		public void PlayOneShot(AudioClip c) { }
	}
}
namespace UnityEngine.Audio
{
	public class AudioMixer : Object
	{
		Dictionary<string, float> values = new Dictionary<string, float>();
		/// <summary>
		/// Always true here; Unity returns false when the name is not an exposed parameter.
		/// </summary>
		public bool SetFloat(string name, float value) { values[name] = value; return true; }
		public bool GetFloat(string name, out float value) { return values.TryGetValue(name, out value); }
	}
	public class AudioMixerSnapshot : Object
	{
		public void TransitionTo(float timeToReach) { }
	}
}

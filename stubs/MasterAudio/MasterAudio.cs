// Stand-in for the MasterAudio audio plug-in (DarkTonic.MasterAudio): plays nothing, keeps what it was asked to play.
using System.Collections.Generic;
using UnityEngine;

namespace DarkTonic.MasterAudio
{
	public class MasterAudio
	{
		// One request to play: the sound, where (a transform, followed or not, or a point), volume and pitch.
		public class PlayedSound
		{
			public string Name;
			public Transform Transform;
			public bool Follow;
			public Vector3 Position;
			public float Volume = 1f;
			public float Pitch = 1f;
			public override string ToString() { return Name + " at " + Position; }
		}

		public static readonly List<PlayedSound> Played = new List<PlayedSound>();
		public static readonly Dictionary<string, float> VariationPitch = new Dictionary<string, float>();
		public static readonly List<string> FadedOut = new List<string>();
		public static string PlaylistName;

		static void Keep(string name, Transform t, bool follow, Vector3 pos, float volume, float? pitch)
		{
			float p;
			if (pitch == null) pitch = VariationPitch.TryGetValue(name, out p) ? p : 1f;
			Played.Add(new PlayedSound { Name = name, Transform = t, Follow = follow, Position = t != null ? t.position : pos, Volume = volume, Pitch = pitch.Value });
		}

		public static void PlaySound(string sType) { Keep(sType, null, false, Vector3.zero, 1f, null); }

		public static void PlaySound3DAtTransform(string sType, Transform sourceTrans) { Keep(sType, sourceTrans, false, Vector3.zero, 1f, null); }

		public static void PlaySound3DFollowTransform(string sType, Transform sourceTrans) { Keep(sType, sourceTrans, true, Vector3.zero, 1f, null); }

		public static void PlaySound3DAtVector3AndForget(string sType, Vector3 sourcePosition, float volumePercentage, float? pitch)
		{
			Keep(sType, null, false, sourcePosition, volumePercentage, pitch);
		}

		// Pitch kept per sound group (all variations); later plays of it carry this pitch.
		public static void ChangeVariationPitch(string sType, bool changeAllVariations, string variationName, float pitch) { VariationPitch[sType] = pitch; }

		public static void FadeOutAllOfSound(string sType, float fadeTime) { FadedOut.Add(sType); }

		public static void ChangePlaylistByName(string playlistName) { PlaylistName = playlistName; }
	}

	public class AudioEventGroup { }
}

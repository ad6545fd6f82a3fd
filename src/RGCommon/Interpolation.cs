using UnityEngine;

namespace RGCommon
{
	public static class Interpolation
	{
		/// <summary>
		/// Sets progress to the part of duration passed since startTime, clamped to 0..1. Returns
		/// false once a call has already handed out 1, so a loop's last pass runs at exactly 1.
		/// </summary>
		public static bool ProgressOverTime(float startTime, float duration, ref float progress)
		{
			if (progress >= 1f)
				return false;
			progress = duration > 0f ? Mathf.Clamp01((Time.time - startTime) / duration) : 1f;
			return true;
		}

		/// <summary>
		/// S-curve from 0 to 1: slow at both ends, steeper with a higher power (1 is linear).
		/// </summary>
		public static float EaseInEaseOut(float t, float power)
		{
			float a = Mathf.Pow(t, power);
			float b = Mathf.Pow(1f - t, power);
			return a / (a + b);
		}
	}
}

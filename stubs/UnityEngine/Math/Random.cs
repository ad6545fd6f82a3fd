// Stand-in for the Unity engine (UnityEngine): math types computing real results.
namespace UnityEngine
{
	public static class Random
	{
		static System.Random rng = new System.Random();

		public static void InitState(int seed) { rng = new System.Random(seed); }

		// in 0..1, both ends included
		static float Value() { return (float)(rng.Next() / (double)(int.MaxValue - 1)); }

		public static float Range(float minInclusive, float maxInclusive) { return minInclusive + (maxInclusive - minInclusive) * Value(); }

		public static int Range(int minInclusive, int maxExclusive)
		{
			if (minInclusive < maxExclusive) return minInclusive + rng.Next(maxExclusive - minInclusive);
			if (minInclusive > maxExclusive) return minInclusive - rng.Next(minInclusive - maxExclusive);
			return minInclusive;
		}
	}
}

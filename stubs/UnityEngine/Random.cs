// Stand-in for UnityEngine's Random (the engine cannot be had here): deterministic numbers from a
// seedable System.Random (seed 0 until InitState is called).
namespace UnityEngine
{
	public static class Random
	{
		static System.Random rng = new System.Random(0);

		public static void InitState(int seed)
		{
			rng = new System.Random(seed);
		}

		// In [0, 1], both ends included.
		public static float value => rng.Next(0, (1 << 24) + 1) / (float)(1 << 24);

		// In [min, max), max excluded; min when the range is empty.
		public static int Range(int min, int max) => min < max ? rng.Next(min, max) : min;
	}
}

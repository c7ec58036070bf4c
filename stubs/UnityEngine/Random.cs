// Stand-in for Unity's UnityEngine.Random (engine stand-in; not the real engine). Seedable through Random.seed.
namespace UnityEngine
{
	public static class Random
	{
		private static System.Random sRandom = new System.Random();
		private static int sSeed;

		public static int seed
		{
			get { return sSeed; }
			set { sSeed = value; sRandom = new System.Random(value); }
		}

		// Integer range: max exclusive (min when max <= min).
		public static int Range(int min, int max) { return max <= min ? min : sRandom.Next(min, max); }

		// Float range: max inclusive.
		public static float Range(float min, float max) { return min + (max - min) * value; }

		public static float value { get { return (float)(sRandom.Next(0, 0x1000001) / (double)0x1000000); } }

	}
}

// Stand-in for the Unity engine: Random, a seedable generator (seed 0 after EngineLoop.Reset, so a run repeats).
namespace UnityEngine
{
	public static class Random
	{
		static System.Random _random = new System.Random(0);
		static int _seed;

		public static int seed
		{
			get { return _seed; }
			set { _seed = value; _random = new System.Random(value); }
		}

		public static float value { get { return (float)_random.NextDouble(); } }

		// Floats may reach max; ints stop below it, as in Unity.
		public static float Range(float min, float max) { return min + (float)_random.NextDouble() * (max - min); }

		public static int Range(int min, int max) { return max <= min ? min : _random.Next(min, max); }
	}
}

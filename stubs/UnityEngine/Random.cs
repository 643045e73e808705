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

		// Inclusive of max for floats, exclusive of max for ints, as in Unity.
		public static float Range(float min, float max)
		{
			return min + (float)_random.NextDouble() * (max - min);
		}

		public static int Range(int min, int max)
		{
			if (max <= min) return min;
			return _random.Next(min, max);
		}

		public static Vector2 insideUnitCircle
		{
			get
			{
				float angle = Range(0f, Mathf.PI * 2f);
				float r = Mathf.Sqrt(value);
				return new Vector2(Mathf.Cos(angle) * r, Mathf.Sin(angle) * r);
			}
		}

		public static Vector3 insideUnitSphere { get { return onUnitSphere * Mathf.Pow(value, 1f / 3f); } }

		public static Vector3 onUnitSphere
		{
			get
			{
				float z = Range(-1f, 1f);
				float angle = Range(0f, Mathf.PI * 2f);
				float r = Mathf.Sqrt(1f - z * z);
				return new Vector3(Mathf.Cos(angle) * r, Mathf.Sin(angle) * r, z);
			}
		}

		public static Quaternion rotation { get { return Quaternion.Euler(Range(0f, 360f), Range(0f, 360f), Range(0f, 360f)); } }
	}
}

// Stand-in for Unity's Random: seedable, so runs repeat exactly.
using System;

namespace UnityEngine
{
	public static class Random
	{
		static int currentSeed;
		static System.Random rng = new System.Random(0);

		public static int seed
		{
			get { return currentSeed; }
			set { currentSeed = value; rng = new System.Random(value); }
		}

		public static float value { get { return (float)rng.NextDouble(); } }

		/// <summary>The maximum is excluded, as in Unity.</summary>
		public static int Range(int min, int max)
		{
			return max > min ? rng.Next(min, max) : min;
		}

		/// <summary>Both ends are included.</summary>
		public static float Range(float min, float max)
		{
			return min + (float)rng.NextDouble() * (max - min);
		}

		[Obsolete("Use Random.Range instead")]
		public static float RandomRange(float min, float max) { return Range(min, max); }
	}
}

// Stand-in for UnityEngine.Random (pseudo-random numbers; seedable).
using System;

namespace UnityEngine
{
	/// <summary>Pseudo-random numbers, as Unity's Random (int max exclusive, float max inclusive).</summary>
	public static class Random
	{
		static System.Random generator = new System.Random();
		static int currentSeed;
		static readonly object sync = new object();

		/// <summary>Setting the seed restarts the sequence, so the same seed gives the same numbers.</summary>
		public static int seed
		{
			get { return currentSeed; }
			set
			{
				lock (sync)
				{
					currentSeed = value;
					// This uses System.Random, so a seed repeats this stub's own sequence but not
					// the numbers the same seed gives in Unity.
					generator = new System.Random(value);
				}
			}
		}

		public static void InitState(int newSeed)
		{
			seed = newSeed;
		}

		/// <summary>A number in [0, 1], both ends included.</summary>
		public static float value
		{
			get
			{
				lock (sync)
				{
					return (float)(generator.Next(0, 16777217) / 16777216.0);
				}
			}
		}

		/// <summary>A number in [min, max] (max included).</summary>
		public static float Range(float min, float max)
		{
			return min + (max - min) * value;
		}

		/// <summary>A number in [min, max) (max excluded); min when max &lt;= min.</summary>
		public static int Range(int min, int max)
		{
			if (max <= min)
			{
				return min;
			}
			lock (sync)
			{
				return (int)(min + (long)(generator.NextDouble() * ((long)max - min)));
			}
		}
	}
}

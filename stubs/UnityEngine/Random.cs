// Stand-in for UnityEngine.Random: a seedable source of random values (InitState sets the seed).
using System;

namespace UnityEngine
{
	public sealed class Random
	{
		static System.Random s_Random = new System.Random();

		public static void InitState(int seed) { s_Random = new System.Random(seed); }

		/// <summary>A float in [0, 1].</summary>
		public static float value => (float)(s_Random.Next(0, 16777217) / 16777216.0);

		/// <summary>A float in [min, max].</summary>
		public static float Range(float min, float max) => min + (max - min) * value;

		/// <summary>An int in [min, max) (min when max &lt;= min).</summary>
		public static int Range(int min, int max) => max <= min ? min : s_Random.Next(min, max);

		public static Vector2 insideUnitCircle
		{
			get
			{
				double angle = s_Random.NextDouble() * 2.0 * Math.PI;
				double radius = Math.Sqrt(s_Random.NextDouble());
				return new Vector2((float)(Math.Cos(angle) * radius), (float)(Math.Sin(angle) * radius));
			}
		}

		public static Vector3 onUnitSphere
		{
			get
			{
				double z = s_Random.NextDouble() * 2.0 - 1.0;
				double angle = s_Random.NextDouble() * 2.0 * Math.PI;
				double r = Math.Sqrt(1.0 - z * z);
				return new Vector3((float)(r * Math.Cos(angle)), (float)(r * Math.Sin(angle)), (float)z);
			}
		}
	}
}

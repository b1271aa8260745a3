// Stand-in for Unity's Random (engine math), written for this project's scripts.
namespace UnityEngine
{
	public static class Random
	{
		static readonly System.Random generator = new System.Random();

		// Both ends can come out.
		public static float Range(float min, float max) => min + (float)generator.NextDouble() * (max - min);

		// The upper bound is left out; an empty range gives min.
		public static int Range(int min, int max) => max <= min ? min : generator.Next(min, max);
	}
}

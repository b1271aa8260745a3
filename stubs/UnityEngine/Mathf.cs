// Stand-in for Unity's Mathf (engine math), written for this project's scripts.
using System;

namespace UnityEngine
{
	public static class Mathf
	{
		public const float PI = (float)Math.PI;
		public const float Infinity = float.PositiveInfinity;
		public const float Rad2Deg = 180f / PI;

		public static float Abs(float value) => Math.Abs(value);
		public static float Max(float a, float b) => a > b ? a : b;
		public static int Max(int a, int b) => a > b ? a : b;
		public static float Min(float a, float b) => a < b ? a : b;
		public static int Min(int a, int b) => a < b ? a : b;
		public static float Sign(float value) => value >= 0f ? 1f : -1f;   // 0 counts as positive, as in Unity
		public static float Clamp(float value, float min, float max) => value < min ? min : value > max ? max : value;
		public static float Clamp01(float value) => Clamp(value, 0f, 1f);
		public static float Lerp(float a, float b, float t) => a + (b - a) * Clamp01(t);
		public static float Sin(float f) => (float)Math.Sin(f);
		public static float Cos(float f) => (float)Math.Cos(f);
		public static float Pow(float f, float p) => (float)Math.Pow(f, p);

		// Goes from 0 up to length and back down, over and over, as t grows.
		public static float PingPong(float t, float length)
		{
			float period = length * 2f;
			float repeated = Clamp(t - (float)Math.Floor(t / period) * period, 0f, period);
			return length - Math.Abs(repeated - length);
		}
	}
}

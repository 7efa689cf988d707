// Stand-in for the Unity engine: float maths, only the members the game calls.
using System;

namespace UnityEngine {
	public static class Mathf {
		public const float Infinity = float.PositiveInfinity;
		public const float Rad2Deg = 57.29578f;

		public static float Max(float a, float b) {
			return a > b ? a : b;
		}

		public static float Min(float a, float b) {
			return a < b ? a : b;
		}

		public static float Clamp(float value, float min, float max) {
			if (value < min) {
				return min;
			}
			if (value > max) {
				return max;
			}
			return value;
		}

		public static float Cos(float f) {
			return (float)Math.Cos(f);
		}

		public static float Sin(float f) {
			return (float)Math.Sin(f);
		}
	}
}

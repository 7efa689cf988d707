using System;

namespace ni.tween.ease {
	public static class EaseExponential {
		/// <summary>
		/// Starts almost still and speeds up: at half time the value has made about 3% of its change.
		/// </summary>
		public static float easeIn(float curTime, float duration, float startValue, float deltaValue) {
			if (curTime == 0) {
				return startValue;
			}
			return deltaValue * MathF.Pow(2, 10 * (curTime / duration - 1)) + startValue;
		}

		/// <summary>
		/// Starts fast and slows down: at half time the value has made about 97% of its change.
		/// </summary>
		public static float easeOut(float curTime, float duration, float startValue, float deltaValue) {
			if (curTime == duration) {
				return startValue + deltaValue;
			}
			return deltaValue * (1 - MathF.Pow(2, -10 * curTime / duration)) + startValue;
		}
	}
}

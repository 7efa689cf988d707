using System;

namespace ni.tween.ease {
	public static class EaseElastic {
		/// <summary>
		/// Returns an ease that swings around the start value, then around the finish value, with
		/// a sine wave of the given period (seconds) whose size grows and then fades
		/// exponentially. The amplitude is the size of the swing; below the change of the value it
		/// is raised to it. So even a tween whose start and finish are equal swings.
		/// </summary>
		public static TweenEaseFunc easeInOut(float amplitude, float period) {
			return delegate(float curTime, float duration, float startValue, float deltaValue) {
				if (curTime == 0) {
					return startValue;
				}
				float t = curTime / (duration / 2);
				if (t >= 2) {
					return startValue + deltaValue;
				}

				float a = amplitude;
				float s;
				if (a < MathF.Abs(deltaValue)) {
					a = deltaValue;
					s = period / 4;
				} else {
					s = period / (2 * MathF.PI) * MathF.Asin(deltaValue / a);
				}

				t -= 1;
				float wave = MathF.Sin((t * duration - s) * (2 * MathF.PI) / period);
				if (t < 0) {
					return -0.5f * a * MathF.Pow(2, 10 * t) * wave + startValue;
				}
				return 0.5f * a * MathF.Pow(2, -10 * t) * wave + deltaValue + startValue;
			};
		}
	}
}

/*
 * Cubic easing curves: easeIn follows t³ and starts slow; easeOut uses (t−1)³+1, so it starts fast
 * and flattens at t = 1.
 */
namespace ni.tween.ease {
	public static class EaseCubic {
		public static float easeIn(float curTime, float duration, float startValue, float deltaValue) {
			float t = curTime / duration;
			return deltaValue * t * t * t + startValue;
		}

		public static float easeOut(float curTime, float duration, float startValue, float deltaValue) {
			float t = curTime / duration - 1;
			return deltaValue * (t * t * t + 1) + startValue;
		}
	}
}

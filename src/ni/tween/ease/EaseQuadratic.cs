namespace ni.tween.ease {
	public static class EaseQuadratic {
		/// <summary>
		/// Fast at the start, slowing down to the end.
		/// </summary>
		public static float easeOut(float curTime, float duration, float startValue, float deltaValue) {
			float t = curTime / duration;
			return -deltaValue * t * (t - 2) + startValue;
		}
	}
}

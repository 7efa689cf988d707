namespace ni.tween.ease {
	/// <summary>
	/// Ease functions take the time since the start, the duration, the start value and the change
	/// of the value, and return the value at that time.
	/// </summary>
	public static class EaseLinear {
		public static float easeNone(float curTime, float duration, float startValue, float deltaValue) {
			return deltaValue * curTime / duration + startValue;
		}
	}
}

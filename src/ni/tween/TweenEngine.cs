using System;
using System.Collections.Generic;

using ni.time;

namespace ni.tween {
	/// <summary>
	/// Plays the added tweens; update is called once per frame by the boot manager, after
	/// Core._tick has moved the clock. Completed (or destroyed) tweens are dropped.
	/// </summary>
	public class TweenEngine {
		private static List<ITween> myTweens = new List<ITween>();

		/// <summary>
		/// Returns the tween, so the caller can keep it to destroy it later. A tween that is already
		/// playing is not added twice (callers rewind and add the same tween again).
		/// </summary>
		public static ITween addTween(ITween tween) {
			if (!myTweens.Contains(tween)) {
				myTweens.Add(tween);
			}
			return tween;
		}

		/// <summary>
		/// Tweens added while updating start on the next frame. A tween that throws is destroyed,
		/// so it cannot throw every frame.
		/// </summary>
		public static void update() {
			for (int i = 0, count = myTweens.Count; i < count; i++) {
				ITween tween = myTweens[i];
				if (tween.isCompleted()) {
					continue;
				}
				try {
					tween.update(TimeManager.getDeltaTime(tween.isUseGameplayTime()));
				} catch (Exception exc) {
					tween.destroy();
					Core.errorManager.registerException(exc);
				}
			}

			myTweens.RemoveAll(isCompleted);
		}

		private static bool isCompleted(ITween tween) {
			return tween.isCompleted();
		}
	}
}

using System.Collections.Generic;

namespace ni.tween {
	/// <summary>
	/// Plays its tweens one after another; the time left over when one completes goes on to the
	/// next. A repeatable chain starts again from its first tween and never completes.
	/// </summary>
	public class TweenChain : ITween {
		private List<ITween> myTweens = new List<ITween>();
		private int myIndex;
		private bool myRepeatable;
		private bool myDestroyed;
		private TweenCompleted myTweenCompleted;

		public TweenChain(params ITween[] tweens) {
			myTweens.AddRange(tweens);
		}

		public TweenChain chain(ITween tween) {
			myTweens.Add(tween);
			return this;
		}

		/// <summary>
		/// Adds a tween from the last one's finish value to finishValue, with the last one's
		/// setter.
		/// </summary>
		public TweenChain chain(float duration, float finishValue, TweenEaseFunc easeFunc = null) {
			nextTween(duration, finishValue, easeFunc);
			return this;
		}

		public ITween repeatable(bool repeat) {
			myRepeatable = repeat;
			return this;
		}

		public void rewind() {
			for (int i = 0; i < myTweens.Count; i++) {
				myTweens[i].rewind();
			}
			myIndex = 0;
			myDestroyed = false;
		}

		public bool isCompleted() {
			return myDestroyed || (!myRepeatable && myIndex >= myTweens.Count);
		}

		public float remainingTime() {
			if (myDestroyed) {
				return 0;
			}
			float time = 0;
			for (int i = myIndex; i < myTweens.Count; i++) {
				time += myTweens[i].remainingTime();
			}
			return time;
		}

		public void update(float deltaTime) {
			if (isCompleted()) {
				return;
			}

			while (myIndex < myTweens.Count) {
				ITween tween = myTweens[myIndex];
				float remaining = tween.remainingTime();
				tween.update(deltaTime);
				// A completed delegate of the tween may have destroyed the chain.
				if (myDestroyed || !tween.isCompleted()) {
					return;
				}
				deltaTime = deltaTime > remaining ? deltaTime - remaining : 0;
				myIndex++;
			}

			if (myRepeatable) {
				rewind();
				return;
			}

			if (myTweenCompleted != null) {
				myTweenCompleted();
			}
		}

		/// <summary>
		/// Stops the chain without the completed delegate; rewind makes it playable again.
		/// </summary>
		public void destroy() {
			myDestroyed = true;
		}

		/// <summary>
		/// The new tween is made by the last tween of the chain and appended to the chain.
		/// </summary>
		public ITween nextTween(float duration, object finishValue, TweenEaseFunc tweenFunction = null, TweenSetter tweenSetter = null) {
			ITween tween = myTweens[myTweens.Count - 1].nextTween(duration, finishValue, tweenFunction, tweenSetter);
			myTweens.Add(tween);
			return tween;
		}

		public void setTweenCompletedDelegate(TweenCompleted tweenCompleted) {
			myTweenCompleted = tweenCompleted;
		}

		/// <summary>
		/// A chain lasts as long as its tweens; the duration is ignored.
		/// </summary>
		public void setDuration(float duration) {
		}

		public bool isUseGameplayTime() {
			return false;
		}
	}
}

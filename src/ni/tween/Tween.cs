using ni.tween.ease;

namespace ni.tween {
	/// <summary>
	/// Moves one float from startValue to finishValue over duration seconds, handing every new
	/// value (boxed float) to the setter. The finish value is set exactly on the last step, and
	/// then the completed delegate runs. Without an ease function the value moves linearly.
	/// </summary>
	public class Tween : ITween {
		private float myDuration;
		private float myStartValue;
		private float myFinishValue;
		private TweenEaseFunc myEaseFunc;
		private TweenSetter mySetter;
		private TweenCompleted myTweenCompleted;
		private bool myEraseOnComplete;

		private float myTime;
		private bool myCompleted;

		/// <summary>
		/// eraseOnComplete drops the setter and the completed delegate once the tween completes,
		/// for a tween that is used only once.
		/// </summary>
		public Tween(float duration, float startValue, float finishValue, TweenEaseFunc easeFunc, TweenSetter setter, bool eraseOnComplete = false) {
			myDuration = duration;
			myStartValue = startValue;
			myFinishValue = finishValue;
			myEaseFunc = easeFunc != null ? easeFunc : EaseLinear.easeNone;
			mySetter = setter;
			myEraseOnComplete = eraseOnComplete;
		}

		public void rewind() {
			myTime = 0;
			myCompleted = false;
		}

		public bool isCompleted() {
			return myCompleted;
		}

		public float remainingTime() {
			return myCompleted ? 0 : myDuration - myTime;
		}

		public void update(float deltaTime) {
			if (myCompleted) {
				return;
			}

			myTime += deltaTime;
			if (myTime < myDuration) {
				mySetter(myEaseFunc(myTime, myDuration, myStartValue, myFinishValue - myStartValue));
				return;
			}

			myTime = myDuration;
			myCompleted = true;
			mySetter(myFinishValue);

			TweenCompleted tweenCompleted = myTweenCompleted;
			if (myEraseOnComplete) {
				mySetter = null;
				myTweenCompleted = null;
			}
			if (tweenCompleted != null) {
				tweenCompleted();
			}
		}

		/// <summary>
		/// Stops the tween where it is, without the completed delegate. It reads as completed, so
		/// the engine drops it; rewind makes it playable again.
		/// </summary>
		public void destroy() {
			myCompleted = true;
		}

		/// <summary>
		/// The next tween starts at this tween's finish value and, unless given others, uses this
		/// tween's setter and a linear ease.
		/// </summary>
		public ITween nextTween(float duration, object finishValue, TweenEaseFunc tweenFunction = null, TweenSetter tweenSetter = null) {
			return new Tween(duration, myFinishValue, (float)finishValue, tweenFunction, tweenSetter != null ? tweenSetter : mySetter);
		}

		public void setTweenCompletedDelegate(TweenCompleted tweenCompleted) {
			myTweenCompleted = tweenCompleted;
		}

		public void setDuration(float duration) {
			myDuration = duration;
		}

		public bool isUseGameplayTime() {
			return false;
		}
	}
}

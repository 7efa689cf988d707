/*
 * Tracks the delivery progress of one panel slot in a tween from 0 to 100 that runs apart from any
 * button, so the progress survives while the slot's button is reused for other content. setButton
 * attaches a button and syncs it to the current percentage, and startProgress runs the tween and
 * calls back on completion.
 */
using ni.algo.types;
using ni.events;
using ni.@async;
using ni.tween;
using ni.tween.ease;
using UnityEngine;

namespace ui
{
	public class LevelBottomPanelButtonState : Destroyable
	{
		private Tween myProgressTween;

		private JobDelegate myOnCompleted;

		private int myCurrentPercentage;

		private LevelBottomPanelButton myButton;

		public LevelBottomPanelButtonState()
			: base(null)
		{
		}

		/// <summary>
		/// timeInMilliseconds / 1000 is integer division, so 2500 gives 2 and values under 1000
		/// give 0. Any running tween is destroyed first, and each update writes the truncated
		/// percentage to the attached button.
		/// </summary>
		public void startProgress(int timeInMilliseconds, JobDelegate onCompleted)
		{
			myOnCompleted = onCompleted;
			resetProgress();
			myProgressTween = new Tween(timeInMilliseconds / 1000, 0f, 100f, EaseLinear.easeNone, delegate(object value)
			{
				myCurrentPercentage = (int)(float)value;
				if (myButton != null)
				{
					myButton.setProgress(myCurrentPercentage);
				}
			}, eraseOnComplete: true);
			myProgressTween.setTweenCompletedDelegate(delegate
			{
				myProgressTween = null;
				myCurrentPercentage = 0;
				if (myButton != null)
				{
					myButton.setProgress(myCurrentPercentage);
					myButton.showProgressState(show: false);
				}
				if (myOnCompleted != null)
				{
					myOnCompleted();
				}
			});
			// Destroying the state also destroys the tween. Every start adds another handler; each
			// reads the field when it runs, which is null once the tween has finished or been reset.
			addHandler(delegate
			{
				if (myProgressTween != null)
				{
					myProgressTween.destroy();
				}
			});
			TweenEngine.addTween(myProgressTween);
		}

		public void resetProgress()
		{
			if (myProgressTween != null)
			{
				myProgressTween.destroy();
				myProgressTween = null;
				myCurrentPercentage = 0;
			}
		}

		/// <summary>
		/// A null button only detaches the state; the tween keeps running and updating the
		/// percentage.
		/// </summary>
		public void setButton(LevelBottomPanelButton button)
		{
			myButton = button;
			if (!(myButton == null))
			{
				if (myProgressTween != null)
				{
					myButton.showProgressState(show: true);
					myButton.setProgress(myCurrentPercentage);
				}
				else
				{
					myButton.showProgressState(show: false);
				}
			}
		}
	}
}

/*
 * Overlay for a building that shows a progress bar filling from 0 to 100 over a given time, plus a
 * worker icon. Both children are looked up once in onCreated. Callers start the fill with
 * startWorkProgressTween, which can also hide the overlay when the time is up.
 */
using ni;
using ni.game.based;
using ni.game.based.ui;
using ni.tween;
using ease = ni.tween.ease;
using ni.ui;
using UnityEngine;

namespace ui
{
	public class UIBuildingWorkProgress : UIWindowBaseObject 
	{
        public game.BuildingObject myBuildingObject;

		private NIProgressbar myProgressbar;
		private SpriteObject myIcon;
		private ITween myWorkProgressTween;

		public void startWorkProgressTween(uint durationInMilliseconds, bool hideAfterWork = true)
		{
			if (myWorkProgressTween != null)
				myWorkProgressTween.destroy();
			// Any running fill is destroyed first. The duration is converted to seconds, so 1500
			// ms gives a 1.5 s linear fill from 0 to 100.
			myWorkProgressTween = new Tween(durationInMilliseconds/1000f, 0f, 100f, ease.EaseLinear.easeNone, delegate(object value)
			{					
                if (myProgressbar != null)
                    myProgressbar.setValue((float)value);
			});
			TweenEngine.addTween(myWorkProgressTween);
			// A gameplay job runs after the same number of milliseconds and deactivates the
			// overlay if hideAfterWork was requested.
			Core.gameplayProcessor.queueJob((int)durationInMilliseconds, delegate
			{
				if (hideAfterWork)
					setActive(false);
			}, "hideBuildingWorkProgressJob");
		}

		public void setIcon(string name)
		{
			if (myIcon != null)
				myIcon.setSprite("Textures/ui/icons/" + name);
		}

		public void resetValue()
		{
			if (myWorkProgressTween != null)
				myWorkProgressTween.destroy();
			if (myProgressbar != null)
				myProgressbar.setValue(0f);
		}

        public void setPosition(game.BuildingObject build)
        {
            gameObject.transform.position = build.gameObject.transform.position;
			gameObject.transform.SetLocalZ(-1.0f);
		}

        protected override void onCreated()
		{
			myProgressbar = this.getChildByName<NIProgressbar>("buildingProgressbar");
			myIcon = this.getChildByName<SpriteObject>("workerIcon");
		}
    }
}

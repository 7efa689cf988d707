/*
 * Full-screen view of a single picture that closes on click. onCreated sizes the window to the
 * screen and registers its collider for hover. The caller sets the path with setPicturePath and
 * then calls run, which loads the sprite and pops it in. Clicks are ignored until that pop
 * animation has finished.
 */
using ni;
using ni.events;
using ni.game.based;
using ni.game.based.text;
using ni.game.based.ui;
using ni.tween;
using ni.ui;
using UnityEngine;

namespace ui
{
	public class UIWindowArtView : UIWindowObject 
	{
		private string myPicturePath;
        private bool   myBlock = true;

		protected override void onCreated()
		{
			base.onCreated();
			Vector3 point = Camera.main.ScreenToWorldPoint(new Vector3(Screen.width, Screen.height));
            // The size is twice the world coordinates of the top-right screen corner.
            setWindowSize(new Vector2(point.x * 2f, point.y * 2f));
			registerHoverCollider(gameObject.GetComponent<Collider>());
		}

		protected override void onMouseUp()
		{
            // myBlock starts true and is cleared only by run's animation callback. Closing sets it
            // again, so a second click cannot destroy the window twice.
            if (myBlock)
				return;
            myBlock = true;
			this.destroy();
		}

		public void setPicturePath(string path)
		{
			myPicturePath = path;
		}

		public void run()
		{
			SpriteObject picture = this.getChildByName<SpriteObject>("picture");
			if (picture != null)
			{
                picture.setSprite(myPicturePath, false);
				GameObject picObj = picture.gameObject;
                TweenFactory.standardPopupJump(ref picObj, picture.transform.localPosition, delegate
				{
					myBlock = false;
				});
			}
		}
	}
}

/*
 * Builds a full-screen splash image at window creation and keeps it covering the screen. The PNG
 * named by the "Splash" child's path is read from disk, turned into a centred sprite and set on
 * that child. The child is then scaled to fill the camera view, and the scaling runs again on
 * every screen-size change.
 */
using ni.game.based;
using ni.screen;
using System.IO;
using System.Linq;
using UnityEngine;

namespace ni.ui
{
    public class SplashWindow : UIWindowBaseObject
    {
        private SpriteObject mySpriteObject;

        public SplashWindow()
        {
        }

        protected override void onCreated()
        {
            base.onCreated();

            // Without this child there is nothing to load or scale, so creation stops here;
            // resizeSprite also checks for null when a later screen-size event arrives.
            mySpriteObject = getChildByName<SpriteObject>("Splash");
            if (mySpriteObject == null)
            {
                Debug.LogWarning("Cannot find 'Splash' child");
                return;
            }

            try
            {
                // The path is relative to the process working directory and is built from the
                // child's own path plus a ".png" suffix. If the file is absent, the child keeps
                // whatever sprite it already had, but it is still scaled below.
                string path = "Assets/Resources/Common/" + mySpriteObject.myPath + ".png";
                if (File.Exists(path))
                {
                    var binaryImage = File.ReadAllBytes(path);

                    // The 128 by 128 size is only a starting size: Texture2D.LoadImage replaces it
                    // with the decoded image's real dimensions.
                    Texture2D tex = new Texture2D(128, 128, TextureFormat.ARGB32, false);
                    tex.LoadImage(binaryImage);
                    tex.name = Path.GetFileNameWithoutExtension(path);

                    // The rect covers the whole decoded texture, and the pivot (0.5, 0.5) centres
                    // the sprite on the object's origin.
                    Sprite sprite = Sprite.Create(
                        tex, 
                        new Rect(0, 0, tex.width, tex.height), 
                        new Vector2(0.5f, 0.5f)
                    );

                    mySpriteObject.setSprite(sprite);
                }
            }
            catch {}

            resizeSprite();
        }

        protected override void onChangeScreenSize(ChangeScreenSizeEvent evt)
        {
            resizeSprite();
        }

        private void resizeSprite()
        {
            if (mySpriteObject != null)
            {
                // 2 * getMaxX() and 2 * the top y give the visible width and height when the view
                // is centred on zero. Taking the larger ratio makes the sprite cover the screen
                // and crop the overflow. Example: maxX 8, top y 4.5 and a sprite of 10 by 5 give
                // scaleX 1.6 and scaleY 1.8, so both axes use 1.8.
                float scaleX = (2f * ni.utils.camera.CameraUtils.getMaxX()) / mySpriteObject.getSize().x;
                float scaleY = (2f * ni.utils.camera.CameraUtils.getRightTopPoint().y) / mySpriteObject.getSize().y;
                float scale = Mathf.Max(scaleX, scaleY);
                mySpriteObject.transform.localScale = new Vector3(scale, scale, 1);
            }
        }
    }
}

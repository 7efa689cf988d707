/*
 * Adds a top decoration sprite to the border's multiline and keeps it centred horizontally. The
 * base class loads and stretches the border, then onLoadBorder creates the sprite, and every
 * screen-size change repositions it after the base has resized the border.
 */
using ni.game.based;
using ni.screen;
using ni.utils.math;
using UnityEngine;

namespace ni.ui
{
    public class UIBorder : UIBorderBase
    {
        private SpriteObject myTopElement;

        public UIBorder()
        {
        }

        protected override void onChangeScreenSize(ChangeScreenSizeEvent evt)
        {
            // The base call must come first: it applies the new part widths, and the horizontal
            // centre below depends on the resulting window width.
            base.onChangeScreenSize(evt);

            setTopElementPos();
        }

        private void setTopElementPos()
        {
            if (myTopElement != null)
            {
                // x is half the multiline width cut to two decimals. y lowers the sprite by half
                // its height so its top edge sits on the border's origin line. z -0.01 places it
                // just in front of the multiline.
                myTopElement.transform.localPosition = new Vector3(
                    NIMathUtils.truncate2digits(myMultiline.getWindowWidth() / 2f),
                    -myTopElement.getSize().y / 2f,
                    -0.01f);
            }
        }

        protected override void onLoadBorder()
        {
            base.onLoadBorder();

            // The sprite is only created when the layout actually contained a multiline, so
            // myTopElement stays null otherwise and setTopElementPos does nothing.
            if (myMultiline != null)
            {
                myTopElement = BaseObject.createObject<SpriteObject>();
                myTopElement.setSprite("Textures/ui/top0", false);
                myMultiline.addChild(myTopElement);

                setTopElementPos();
            }
        }
    }
}

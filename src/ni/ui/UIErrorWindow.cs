/*
 * Gives an error window a working close control: if the layout holds a "CloseButton", clicking it
 * destroys the window.
 */
using ni.events;
using ni.game.based;
using ni.game.based.ui;
using UnityEngine;

namespace ni.ui
{
    public class UIErrorWindow : UIWindowBaseObject
    {
        public UIErrorWindow() {}

        protected override void onCreated()
        {
            base.onCreated();
            var closeButton = getChildByName<NIButton>("CloseButton");
            if (closeButton != null)
            {
                closeButton.addListener((evt) => destroy());
            }
        }
    }
}

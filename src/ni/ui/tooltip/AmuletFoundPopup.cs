/*
 * Tooltip for a found amulet. getContent loads the popup layout from a data file as a control, and
 * setAmuletIcon swaps the icon sprite by amulet name. onSetup plays the standard popup jump toward
 * the tooltip position, which is the inherited myPositionOffset.
 */
using ni.tween;
using ni.game.based;
using UnityEngine;

namespace ni.ui.tooltip
{
    public class AmuletFoundPopup : TooltipBase
    {
        protected override BaseObject getContent()
        {
            var resourcePath = "Data/Windows/AmuletFoundPopup";
            var ui = Core.windowManager.createAsControl<UIWindowBaseObject>(resourcePath);
            // The same resource path both creates the control and loads its layout.
            ui.loadFromFile(resourcePath);
            return ui;
        }

        public void setAmuletIcon(string amuletName)
        {
            SpriteObject amuletIcon = getChildByName<SpriteObject>("AmuletIcon");
            if (amuletIcon != null)
            {
                // The sprite path is "Extra/Textures/ui/temple/icon_" plus the name, so "sun"
                // loads icon_sun; without an "AmuletIcon" child nothing changes.
                amuletIcon.setSprite("Extra/Textures/ui/temple/icon_" + amuletName);
            }
        }

        protected override void onSetup(BaseObject tooltipOwner)
        {
            var go = gameObject;
            // gameObject is a property, which C# cannot pass by ref, so it is copied into a local
            // first.
            TweenFactory.standardPopupJump(ref go, getTooltipPosition());
        }

        protected override Vector3 getTooltipPosition()
        {
            return myPositionOffset;
        }
    }
}

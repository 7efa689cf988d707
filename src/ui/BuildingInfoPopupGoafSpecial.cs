/*
 * Replaces the info popup's content with the localized building name and description in one text
 * object, and sizes window part 2 to fit it. Because initialize does not call the base, no title,
 * stars or resource lines are set. onShow still positions the popup.
 */
using ni.game.based.text;
using ni.ui;
using ni.utils.str;

namespace ui
{
    public class BuildingInfoPopupGoafSpecial : BuildingInfoPopup
    {
        private TextObject myTooltipText;
        public BuildingInfoPopupGoafSpecial() : base()
        { }

        protected override void onCreated()
        {
            base.onCreated();
            myTooltipText = getChildByName<TextObject>("TooltipText");
        }

        protected override void initialize()
        {
            if (myBuilding != null && myTooltipText != null)
            {
                myTooltipText.setText(myBuilding.getBuildingInfo().myName.asLocalizationKey() + "\n" +
                    (myBuilding.getBuildingInfo().myName + "_DESC").asLocalizationKey(), string.Empty);

                if (myMainWindow != null)
                {
                    UnityEngine.Bounds textSize = myTooltipText.getBounds();
                    // Width gets 20% padding: text 5 wide gives a part 6 wide.
                    myMainWindow.setPartWidth(2, textSize.size.x * 1.2f);
                    myMainWindow.setPartHeight(2, textSize.size.y);
                    myMainWindow.applyModifications();

                }
            }
        }
    }
}

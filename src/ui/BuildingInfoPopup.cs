/*
 * Shows a building's title, stars and resource lines in a passive info popup above the building.
 * Creation strips every collider under the popup, and update events are ignored. Each show re-runs
 * initialize, positions the window above and left of the building, keeps it no higher than just
 * above the top of the camera view, and copies the building's layer. Window part 2 is sized to the
 * title and part 4 to the stacked resource lines.
 */
using game;
using ni.ui;
using ni.game.based;
using ni.game.based.text;
using UnityEngine;

namespace ui
{
    public class BuildingInfoPopup : BuildingActionsPopupWithResources
    {
        protected Multiline myMainWindow;
        public BuildingInfoPopup() : base() { }

        protected override void onCreated()
        {
            base.onCreated();
            myMainWindow = getChildByName<Multiline>("TooltipMainWindow");

            // Every collider under the popup is destroyed with zero delay, so no part of it keeps
            // a collider.
            Collider[] aColliders = gameObject.GetComponentsInChildren<Collider>();
            for (int i = 0; i < aColliders.Length; i++)
            {
                BaseObject.destroy(aColliders[i], 0);
            }
        }

        protected override void onUpdateEvent()
        { }

        protected override void onShow()
        {
            // initialize runs before moveTo because the position is derived from the window width
            // and height it sets.
            initialize();
            moveTo(getPopupPosition());
            BaseObject.setLayerDeep(transform, myBuilding.gameObject.layer);
        }

        protected virtual UnityEngine.Vector3 getPopupPosition()
        {
            if (myBuilding != null && myMainWindow != null)
            {
                // For a window 4 wide and 2 high, the offset is (-2.6, 2.2, 0) from the building.
                // Y is then clamped to at most the camera's top-left y plus 0.2.
                Vector3 aNewPosition = myBuilding.gameObject.transform.position +
                    new UnityEngine.Vector3(-myMainWindow.getWindowWidth() / 2 - 0.6f,
                    myMainWindow.getWindowHeight() + 0.2f, 0);
                return aNewPosition.SetY(Mathf.Min(aNewPosition.y,
                    ni.utils.camera.CameraUtils.getLeftTopPoint().y + 0.2f));
            }
            return UnityEngine.Vector3.zero;
        }

        /// <summary>
        /// Does not call the base version, so myHoveredBuildingActionButtonName is not reset on
        /// show.
        /// </summary>
        protected override void initialize()
        {
            hideResLines();

            if (myBuilding != null)
            {
                setTitle();
                setBuildingStars();
                setResourceLines();
            }
        }

        protected override void setupResLineIncome()
        {
            base.setupResLineIncome();
            myResLineIncome.setIncomeProgressVisibility(false);
        }

        protected override void setResourceLines()
        {
            base.setResourceLines();
            if (myMainWindow != null)
            {
                // Part 4 grows with the visible lines: 3 lines give 3 × 0.32 = 0.96.
                myMainWindow.setPartHeight(4, myVisibleResLinesCounter * RESOURCE_LINE_PLUS_HEIGHT);
                myMainWindow.applyModifications();
            }
        }

        private void setTitle()
        {
            TextObject aTitle = getChildByName<TextObject>("label");

            if (aTitle != null)
            {
                aTitle.setText("%" + myBuilding.getBuildingInfo().myName + "%", string.Empty);

                if (myMainWindow != null)
                {
                    Bounds aTitleSize = aTitle.getBounds();
                    myMainWindow.setPartHeight(2, aTitleSize.size.y);
                    myMainWindow.applyModifications();
                    // Centres the title horizontally at half the window width.
                    aTitle.gameObject.transform.SetLocalX(myMainWindow.getWindowWidth() / 2);
                }
            }
        }
    }
}

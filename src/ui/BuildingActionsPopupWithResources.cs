/*
 * Builds the resource lines in a building's action popup, and the tooltips that show how those
 * values would change. initialize hides every line, then setResourceLines rebuilds them from the
 * building. A housing building gets one line for each "inc" operation of its current calculation,
 * an income line, and a break-time line when breaking is allowed. Buildings in other groups get
 * lines parsed from a "name=value;..." features string. Lines are created from prefabs on first
 * need, kept in fields, reused, stacked downward from the "topResLineBorder" sprite and counted.
 * showLinesTooltips switches on the public myHoveredBuildingActionButtonName to pick which test
 * calculation to compare against.
 */
using System.Collections.Generic;
using game;
using ni.game.based;
using ni.utils.calc;
using ni.utils.calc.context;
using ni.utils.math;
using ni.ui;

namespace ui
{
    public class BuildingActionsPopupWithResources : BuildingActionsPopupBase
    {
        /// <summary>
        /// Vertical step between stacked lines in local units. Each placed line moves the next one
        /// down by this much, and subclasses multiply it by myVisibleResLinesCounter to size their
        /// window.
        /// </summary>
        protected const float RESOURCE_LINE_PLUS_HEIGHT = 0.32f;
        public string myHoveredBuildingActionButtonName;

        /// <summary>
        /// Four fixed slots, so at most four resource lines appear and further operations or
        /// features are ignored. A slot stays null until first needed and is then reused across
        /// initializations.
        /// </summary>
        protected UIResourceLine[] myResLines = new UIResourceLine[4];
        protected UIResourceLineIncome myResLineIncome;
        private UIResourceLineBreakTime myResLineBreakTime;
        /// <summary>
        /// Lines made visible by the last setResourceLines run. On the housing path this includes
        /// the income and break-time lines.
        /// </summary>
        protected int myVisibleResLinesCounter;

        public BuildingActionsPopupWithResources() : base() { }

        protected override void onCreated()
        {
            base.onCreated();
            // Gives each action button under this popup a reference back to it.
            foreach (BuildingActionButton aButton in GetComponentsInChildren<BuildingActionButton>())
            {
                aButton.myParentWindowWithResources = this;
            }

            // Registered once on creation. It only reacts to gold produced by the building
            // currently shown, and only after an income line exists.
            ni.Core.eventRouter.registerListener<ni.game.gameresources.events.ResourceProducedEvent>
                (delegate (ni.game.gameresources.events.ResourceProducedEvent evt)
            {
                if (evt.RESOURCE_NAME == "gold" && myResLineIncome != null &&
                    evt.RESOURCE_PRODUCER == myBuilding)
                {
                    myResLineIncome.jumpIcon();
                }
            }, false);
        }

        protected override void initialize()
        {
            base.initialize();
            // Everything is hidden first so lines left from a previous building do not stay
            // visible when the new one fills fewer slots.
            hideResLines();

            if (myBuilding != null)
            {
                setResourceLines();
            }

            // While the name is empty, showLinesTooltips matches no case and only clears tooltips.
            myHoveredBuildingActionButtonName = string.Empty;
        }

        protected void hideResLines()
        {
            for (int i = 0; i < myResLines.Length; i++)
            {
                if (myResLines[i] != null)
                {
                    myResLines[i].hide();
                }
            }

            if (myResLineIncome != null)
            {
                myResLineIncome.hide();
            }

            if (myResLineBreakTime != null)
            {
                myResLineBreakTime.hide();
            }
        }

        protected virtual void setResourceLines()
        {
            // Restarted here so both branches below count up from zero.
            myVisibleResLinesCounter = 0;

            //if other building
            if (myBuilding.getBuildingInfo().myGroup != EgyptBuildingGroups.Enum.housing)
            {
                // Buildings in any group other than housing take their lines from the features string
                // instead of the calculation.
                _setResourceLinesOtherBuildings();
                return;
            }

            // Operation i maps to slot i. A non-"inc" operation leaves its slot hidden rather than
            // shifting later operations into it, but it takes no vertical position.
            List<CalcVarOperation> bldgUpgradeProduces = reportCurrentValues(myBuilding);

            // The first line is centred half a step below the top border and offset by -1 on z.
            // With the border at y=0, lines land at -0.16, -0.48, -0.80 and so on.
            UnityEngine.Vector3 aCurrentResLinePos = getChildByName<SpriteObject>("topResLineBorder").transform.localPosition +
                new UnityEngine.Vector3(0, -RESOURCE_LINE_PLUS_HEIGHT / 2, -1);
            UnityEngine.Vector3 aShift = new UnityEngine.Vector3(0, -RESOURCE_LINE_PLUS_HEIGHT, 0);

            //select resources lines
            for (int i = 0; i < myResLines.Length; i++)
            {
                if (i < bldgUpgradeProduces.Count)
                {
                    CalcVarOperation opForResource = bldgUpgradeProduces[i];

                    if (opForResource.getOp() == "inc")
                    {
                        //create line if needed
                        if (myResLines[i] == null)
                        {
                            string aResLinePrefabUrl = "Data/Windows/ResourceLinePlus";
                            myResLines[i] = ni.Core.windowManager.createAsControl<UIResourceLine>(aResLinePrefabUrl);
                            myResLines[i].loadFromFile(aResLinePrefabUrl);
                            addChild(myResLines[i]);
                        }

                        myResLines[i].setResIcon(opForResource.getVarName());
                        int aValue = opForResource.getVarValue().asInt();
                        // Gold gets an explicit plus when positive: 5 shows "+5", 0 shows "0", -3
                        // shows "-3". setLinesTooltipsInfo later parses this text back with
                        // int.TryParse, which accepts the leading plus.
                        if (opForResource.getVarName() == "gold")
                        {
                            myResLines[i].setResValue(aValue > 0 ? "+" + aValue : aValue.ToString());
                        }
                        else
                        {
                            myResLines[i].setResValue(aValue.ToString());
                        }
                        myResLines[i].transform.localPosition = aCurrentResLinePos;
                        // Crosses and tooltips start hidden; showCrosses, showCrossesAnimated and
                        // showLinesTooltips turn them on later.
                        myResLines[i].setCrossVisibility(false);
                        myResLines[i].setTooltipVisibility(false);
                        aCurrentResLinePos += aShift;
                        
                        myResLines[i].show();
                        myVisibleResLinesCounter++;
                    }
                }
            }

            //always place extra line
            if (myResLineIncome == null)
            {
                string aResLinePrefabUrl = "Data/Windows/ResourceLineIncome";
                myResLineIncome = ni.Core.windowManager.createAsControl<UIResourceLineIncome>(aResLinePrefabUrl);
                myResLineIncome.loadFromFile(aResLinePrefabUrl);
                addChild(myResLineIncome);
            }

            int anIncome = getIncomeLevel();
            // At zero income the line is hidden and not counted, and aCurrentResLinePos does not
            // advance, so a break-time line takes its place.
            if (anIncome > 0)
            {
                myResLineIncome.myBuildingObject = myBuilding;
                myResLineIncome.setResValue(anIncome);
                myResLineIncome.transform.localPosition = aCurrentResLinePos;
                setupResLineIncome();
                aCurrentResLinePos += aShift;

                myResLineIncome.show();
                myVisibleResLinesCounter++;
            }
            else
            {
                myResLineIncome.hide();
            }

            

            // if can break building
            if (myBuilding.isOwned() && !myBuilding.hasStatue() &&
                !myBuilding.getBuildingInfo().BLOCK_BREAKING && myBuilding.isWorking() && 
                ni.game.logic.LogicHelper.isAvailableAtCurrentLevel(EgyptSourcesConstants.BreakAvailableFromLevel))
            {
                if (myResLineBreakTime == null)
                {
                    string aResLinePrefabUrl = "Data/Windows/ResourceLineBreakTime";
                    myResLineBreakTime = ni.Core.windowManager.createAsControl<UIResourceLineBreakTime>(aResLinePrefabUrl);
                    myResLineBreakTime.loadFromFile(aResLinePrefabUrl);
                    addChild(myResLineBreakTime);
                }

                myResLineBreakTime.myBuildingObject = myBuilding;
                myResLineBreakTime.transform.localPosition = aCurrentResLinePos;
                myResLineBreakTime.setTooltipVisibility(false);
                myResLineBreakTime.showTextCross(false);
                aCurrentResLinePos += aShift;

                myResLineBreakTime.show();
                myVisibleResLinesCounter++;
            }
        }

        /// <summary>
        /// Each ';' part maps to the slot with the same index. A part without exactly one '=' or
        /// with an empty side is skipped and leaves its slot hidden. Valid values are shown as text
        /// unchanged, so "x=12" shows 12 with no plus. A null info or empty string shows nothing,
        /// and this path never adds income or break-time lines.
        /// </summary>
        private void _setResourceLinesOtherBuildings()
        {
            BuildingInfo aBuildingInfo = myBuilding.getBuildingInfo();
            if (aBuildingInfo != null)
            {
                string aBuildingFeatures = aBuildingInfo.myBuildingFeatures;
                if (!string.IsNullOrEmpty(aBuildingFeatures))
                {
                    string[] aFeaturesParts = aBuildingFeatures.Split(new char[] { ';' });

                    UnityEngine.Vector3 aCurrentResLinePos = getChildByName<SpriteObject>("topResLineBorder").transform.localPosition +
                        new UnityEngine.Vector3(0, -RESOURCE_LINE_PLUS_HEIGHT / 2, -1);
                    UnityEngine.Vector3 aShift = new UnityEngine.Vector3(0, -RESOURCE_LINE_PLUS_HEIGHT, 0);

                    //select resources lines
                    for (int i = 0; i < myResLines.Length; i++)
                    {
                        if (i < aFeaturesParts.Length)
                        {
                            string[] aBuildingFeature = aFeaturesParts[i].Split(new char[] { '=' });
                            if (aBuildingFeature.Length == 2 &&
                                !string.IsNullOrEmpty(aBuildingFeature[0]) &&
                                !string.IsNullOrEmpty(aBuildingFeature[1]))
                            {
                                string aResName = aBuildingFeature[0];
                                string aResValue = aBuildingFeature[1];

                                //create line if needed
                                if (myResLines[i] == null)
                                {
                                    string aResLinePrefabUrl = "Data/Windows/ResourceLinePlus";
                                    myResLines[i] = ni.Core.windowManager.createAsControl<UIResourceLine>(aResLinePrefabUrl);
                                    myResLines[i].loadFromFile(aResLinePrefabUrl);
                                    addChild(myResLines[i]);
                                }

                                myResLines[i].setResIcon(aResName);
                                myResLines[i].setResValue(aResValue);
                                myResLines[i].transform.localPosition = aCurrentResLinePos;
                                myResLines[i].setCrossVisibility(false);
                                myResLines[i].setTooltipVisibility(false);
                                aCurrentResLinePos += aShift;

                                myResLines[i].show();
                                myVisibleResLinesCounter++;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Hook for subclasses; the base hides the cross and tooltip on the income line.
        /// </summary>
        protected virtual void setupResLineIncome()
        {
            myResLineIncome.setCrossVisibility(false);
            myResLineIncome.setTooltipVisibility(false);
        }

        /// <summary>
        /// An owned building that is not broken, occupied or in cataclysm reports its current
        /// income. Any other state, including unowned, reports the level after buying. With no
        /// building the result is 0, so setResourceLines hides the income line.
        /// </summary>
        protected virtual int getIncomeLevel()
        {
            if (myBuilding != null)
            {
                if (myBuilding.isOwned() && !myBuilding.isBroken() &&
                    !myBuilding.isOccupied() && !myBuilding.isCataclism())
                {
                    return myBuilding.getCurrentIncomeLevel();
                }
                else
                {
                    return myBuilding.getIncomeLevelAfterBuy();
                }
            }

            return 0;
        }

        /// <summary>
        /// Covers resource slots and the income line but not the break-time line, which has
        /// showBreakTimeTextCross. Hidden but already created slots are included.
        /// </summary>
        public void showCrossesAnimated(bool isVisible)
        {
            for (int i = 0; i < myResLines.Length; i++)
            {
                if (myResLines[i] != null)
                {
                    myResLines[i].showCrossAnimated(isVisible);
                }
            }
            if (myResLineIncome != null)
            {
                myResLineIncome.showCrossAnimated(isVisible);
            }
        }

        public void showCrosses(bool isVisible)
        {
            for (int i = 0; i < myResLines.Length; i++)
            {
                if (myResLines[i] != null)
                {
                    myResLines[i].setCrossVisibility(isVisible);
                }
            }
            if (myResLineIncome != null)
            {
                myResLineIncome.setCrossVisibility(isVisible);
            }
        }

        public void showBreakTimeTextCross(bool isVisible)
        {
            if (myResLineBreakTime != null)
            {
                myResLineBreakTime.showTextCross(isVisible);
            }
        }

        /// <summary>
        /// For each visible line, the shown text is parsed back and compared with the first
        /// operation in the list for the same resource. A line showing "+5" against an operation of
        /// 8 gets a tooltip of 3. If no operation matches, the final value is 0, so the tooltip
        /// shows minus the current value. Text that fails to parse counts as 0. Equal values leave
        /// the tooltip hidden.
        /// </summary>
        private void setLinesTooltipsInfo(List<CalcVarOperation> list)
        {
            for (int i = 0; i < myResLines.Length; i++)
            {
                if (myResLines[i] != null)
                {
                    if (myResLines[i].isActiveDeeply())
                    {
                        int aCurrentValue = 0;
                        int.TryParse(myResLines[i].getResValue(), out aCurrentValue);

                        int aFinalValue = 0;
                        for (int j = 0; j < list.Count; j++)
                        {
                            CalcVarOperation op = list[j];
                            if (op.getVarName() == myResLines[i].getResName())
                            {
                                aFinalValue = op.getVarValue().asInt();
                                break;
                            }
                        }

                        if (aFinalValue != aCurrentValue)
                        {
                            myResLines[i].setTooltipValue(aFinalValue - aCurrentValue);
                            myResLines[i].showTooltip();
                        }
                    }
                }
            }
        }

        public void hideLinesTooltips()
        {
            for (int i = 0; i < myResLines.Length; i++)
            {
                if (myResLines[i] != null)
                {
                    myResLines[i].setTooltipVisibility(false);
                }
            }
            if (myResLineIncome != null)
            {
                myResLineIncome.setTooltipVisibility(false);
            }

            if (myResLineBreakTime != null)
            {
                myResLineBreakTime.setTooltipVisibility(false);
            }
        }

        public void showLinesTooltips()
        {
            // Clearing first means a hover that produces no difference shows no stale tooltip from
            // the previous hover.
            hideLinesTooltips();

            List<CalcVarOperation> calculationResult = null;

            switch (myHoveredBuildingActionButtonName)
            {
                case "BuildButton":
                case "UpgradeButton":
                    {
                        // Both build and upgrade preview the next upgrade level. The income
                        // difference comes from the building's own after-upgrade level rather than
                        // from the calculation.
                        calculationResult = reportUpgradeValues(myBuilding);

                        int aCurrentValue = myBuilding.getCurrentIncomeLevel();
                        int aFinalValue = myBuilding.getIncomeLevelAfterUpgrade();
                        if (myResLineIncome != null && aFinalValue != aCurrentValue)
                        {
                            myResLineIncome.setTooltipValue(aFinalValue - aCurrentValue);
                            myResLineIncome.showTooltip();
                        }
                        if (calculationResult != null)
                        {
                            setLinesTooltipsInfo(calculationResult);
                        }
                    }
                    break;
                case "FrescoButton":
                    {
                        // Shown only for a building that is not yet colored. Income is the current
                        // level times the fresco multiplier, truncated toward zero. For example, 7
                        // × 1.5 = 10.5 gives 10 and a tooltip of +3.
                        if (!myBuilding.isColored())
                        {
                            float aMult;
                            calculationResult = reportFrescoValues(myBuilding, out aMult);
                            if (calculationResult != null)
                            {
                                setLinesTooltipsInfo(calculationResult);
                            }

                            int currentIncomeLevel = myBuilding.getCurrentIncomeLevel();
                            int finalIncome = (int)(currentIncomeLevel * aMult);
                            if (myResLineIncome != null && finalIncome != currentIncomeLevel)
                            {
                                myResLineIncome.setTooltipValue(finalIncome - currentIncomeLevel);
                                myResLineIncome.showTooltip();
                            }
                        }
                    }
                    break;
                case "BuildStatueButton":
                    {
                        if (myResLineBreakTime != null)
                        {
                            // The break-time tooltip gets the infinity sign as text instead of a
                            // number.
                            myResLineBreakTime.setTooltipValueText("∞");
                            myResLineBreakTime.showTooltip();
                        }
                    }
                    break;
            }
        }

        private List<CalcVarOperation> reportCurrentValues(BuildingObject bo)
        {
           return bo.reportCurrentValues();
        }

        private List<CalcVarOperation> reportUpgradeValues(BuildingObject bo)
        {
            // The next level is capped at the last floor. With 3 floors, level 1 previews 2, and
            // level 2 previews 2 again, so the tooltips show no change.
            int aNextUpgradeLevel = bo.getUpgradeLevel() >= bo.getFloorsCount() - 1
                ? bo.getUpgradeLevel() : bo.getUpgradeLevel() + 1;
            // For a colored building, "fresco" is committed in the parent context before
            // "upgrade", so the preview carries the building's colored state.
            ICalcVarContext aCalcFacade = bo.getBuildingInfo().createTestFacade(aNextUpgradeLevel);
            if (bo.isColored())
            {
                aCalcFacade.getParentContext().commit("fresco");
            }
            aCalcFacade.commit("upgrade");

            return aCalcFacade.getOperations("upgrade");
        }

        private List<CalcVarOperation> reportFrescoValues(BuildingObject bo,
            out float mult)
        {
            // Runs at the current level. "upgrade" is rolled back, "fresco" is committed in the
            // parent, and the gold multiplier is read after that commit. "upgrade" is then
            // committed again so the returned operations include the fresco.
            ICalcVarContext aCalcFacade = bo.getBuildingInfo().createTestFacade(bo.getUpgradeLevel());
            aCalcFacade.rollback("upgrade");
            aCalcFacade.getParentContext().commit("fresco");
            mult = aCalcFacade.getParentContext().getVariable(
                "fresco.gold.multiplier").getValue().asFloat();
            aCalcFacade.commit("upgrade");

            return aCalcFacade.getOperations("upgrade");
        }
    }
}

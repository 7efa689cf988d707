/*
 * An action button that drives its parent resources popup while the pointer is over it: entering
 * shows or hides the popup's crosses and line tooltips by button name, and leaving reverses that.
 * The parent's hovered-name field is shared by all sibling buttons. A button writes its name there
 * on enter, and on leave it undoes the parent-wide effects only if its name is still recorded, so
 * an enter on one button followed by a late leave of another does not wipe the new state. It also
 * builds a "name=value;" tooltip string from the clicked building's resource list for its action.
 */
using ni.utils.calc;
using ni.game.based;
using app;
using ni.game.based.ui;
using ni.utils.math;
using ni.game.based.text;
using game;
using UnityEngine;
using ni.ui.tooltip;

namespace ui
{
	[ExecuteInEditMode()]
	public class BuildingActionButton : NIButton
	{
		/// <summary>
		/// This may be null, and then hover and leave do nothing beyond the base button behaviour.
		/// </summary>
		public BuildingActionsPopupWithResources myParentWindowWithResources;
		/// <summary>
		/// The enabled state seen at the last state change, compared in onSetState to detect a
		/// flip.
		/// </summary>
		private bool myPreviousIsEnabled = false;

		protected override void onCreated()
		{
			base.onCreated();
			myPreviousIsEnabled = isEnabled();
		}

		protected override void onHoverEnter()
		{
			base.onHoverEnter();
			// Suppressed tooltips skip the whole hover effect, including recording the name, while
			// onHoverLeave does not check suppression.
			if (myParentWindowWithResources != null && !getSuppressTooltips())
			{
				myParentWindowWithResources.myHoveredBuildingActionButtonName = name;
				switch (name)
				{
					// Sell and demolish both hide the line tooltips and animate the crosses in.
					case "SellButton":
						myParentWindowWithResources.hideLinesTooltips();
						myParentWindowWithResources.showCrossesAnimated(true);
						break;
					case "RescueButton":
					case "RepairButton":
					case "BuyButton":
						myParentWindowWithResources.showCrosses(false);
						break;
					case "DemolishButton":
						myParentWindowWithResources.hideLinesTooltips();
						myParentWindowWithResources.showCrossesAnimated(true);
						break;
					case "BuildButton":
					case "UpgradeButton":
					case "FrescoButton":
						myParentWindowWithResources.showCrosses(false);
						myParentWindowWithResources.showLinesTooltips();
						break;
					// The statue button leaves the crosses as they are and only adds the line
					// tooltips and the break-time cross.
					case "BuildStatueButton":
						myParentWindowWithResources.showLinesTooltips();
						myParentWindowWithResources.showBreakTimeTextCross(true);
						break;
				}
			}
		}

		protected override void onHoverLeave()
		{
			base.onHoverLeave();
			if (myParentWindowWithResources != null)
			{
				switch (name)
				{
					// For buy, repair and rescue, the crosses are animated back in even if another
					// button is now recorded as hovered; the line tooltips are hidden only if this
					// button still is.
					case "RescueButton":
					case "RepairButton":
					case "BuyButton":
						myParentWindowWithResources.showCrossesAnimated(true);
						if (myParentWindowWithResources.myHoveredBuildingActionButtonName == name)
						{
							myParentWindowWithResources.hideLinesTooltips();
						}
						break;

					case "BuildStatueButton":
						myParentWindowWithResources.showBreakTimeTextCross(false);
						if (myParentWindowWithResources.myHoveredBuildingActionButtonName == name)
						{
							myParentWindowWithResources.hideLinesTooltips();
						}
						break;

					// All other names, such as sell, demolish, build, upgrade and fresco, turn the
					// crosses off and hide the line tooltips, but only while this button is still
					// the recorded one.
					default:
						if (myParentWindowWithResources.myHoveredBuildingActionButtonName == name)
						{
							myParentWindowWithResources.showCrosses(false);
							myParentWindowWithResources.hideLinesTooltips();
						}
						break;
				}
				// The field is cleared only when it still holds this name, so a leave that arrives
				// after another button's enter does not erase that button's entry.
				if (myParentWindowWithResources.myHoveredBuildingActionButtonName == name)
				{
					myParentWindowWithResources.myHoveredBuildingActionButtonName = string.Empty;
				}
			}
		}

		protected override void onSetState(NIButtonStates previousState, NIButtonStates currentState)
		{
			base.onSetState(previousState, currentState);
			// A pending tooltip show is cancelled when the button toggles between enabled and
			// disabled.
			if (isEnabled() != myPreviousIsEnabled)
			{
				cancelShowTooltipJob();
			}
			myPreviousIsEnabled = isEnabled();
		}

		/// <summary>
		/// This returns without change when there is no main UI window, no clicked building, or no
		/// "ResourcesTooltip" in TooltipClass. BuildButton and UpgradeButton share the upgrade
		/// list. An unknown name or a null list leaves TooltipText as it was.
		/// </summary>
		public void initialize()
		{
			// The window may be unset here, in which case there is no clicked building.
			var clickedBuilding = EgyptBootManager.myLevelMainUIWindow != null ? EgyptBootManager.myLevelMainUIWindow.lastClickedBuilding : null;
			if (EgyptBootManager.myLevelMainUIWindow != null && clickedBuilding != null)
			{
				if (getUserData("TooltipClass") != null && getUserData("TooltipClass").Contains("ResourcesTooltip"))
				{
					VariablesList resList = null;
					switch (name)
					{
						case "BuildButton":
						case "UpgradeButton":
							resList = clickedBuilding.getUpgradeResList();
							break;
						case "FrescoButton":
							resList = clickedBuilding.getFrescoResList();
							break;
						case "BuildStatueButton":
							resList = clickedBuilding.getStatueResList();
							break;
						case "DemolishButton":
							resList = clickedBuilding.getDemolishResList();
							break;
						case "SellButton":
							resList = clickedBuilding.getSellingResList();
							break;
						case "BuyButton":
							resList = clickedBuilding.getBuyingResList();
							break;
						case "RepairButton":
							resList = clickedBuilding.getRepairResList();
							break;
						case "RescueButton":
							resList = clickedBuilding.getBanditsGoAwayResList();
							break;
					}

					if (resList != null)
					{
						string tooltipText = string.Empty;
						resList.forEach(
							delegate(Variable v)
						{
							// For example, a list holding gold 10 and wood 5 gives
							// "gold=10;wood=5;", and an empty list gives an empty string.
							tooltipText += v.getName() + "=" + v.getValue() + ";";
						}
						);
						setUserData("TooltipText", tooltipText);
					}
				}
			}
		}
	}
}

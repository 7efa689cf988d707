/*
 * Picks the tooltip's label localization key by matching the owner object's name against the
 * action button names, then hands off to the shared resources tooltip setup.
 */
using game.grid;
using ni.game.based;
using ni.game.based.ui;
using ni.ui.tooltip;
using ni.utils.calc;
using UnityEngine;

namespace ni.ui.tooltip
{
	public class BuildingActionButtonResourcesTooltip : ResourcesTooltipBase
	{
		protected override void onSetup(BaseObject tooltipOwner)
		{
			// An owner whose name matches none of these cases keeps whatever label text it already
			// had.
			switch (tooltipOwner.name)
			{

				case "FrescoButton":
					myLabelText = "%FRESCO_BTN%";
					break;
				case "BuildStatueButton":
					myLabelText = "%STATUE_BTN%";
					break;
				case "DemolishButton":
					myLabelText = "%DESTROYED_BTN%";
					break;
				case "UpgradeButton":
					myLabelText = "%UPGRADE_BTN%";
					break;
				case "BuyButton":
					myLabelText = "%BOUGHT_BTN%";
					break;
				case "BuildButton":
					myLabelText = "%CREATED_BTN%";
					break;
				case "RepairButton":
					myLabelText = "%REPAIR_BTN%";
					break;
				case "RescueButton":
					myLabelText = "%RESCUE_BTN%";
					break;
				case "SellButton":
					// Selling is the one case that switches off the resource check.
					myCheckResources = false;
					myLabelText = "%SOLD_BTN%";
					break;
			}
			// This is set before the base setup runs, so the adjusted offset is already in place
			// when it does.
			myPositionOffset = myPositionOffset.SetZ(-1f);
			base.onSetup(tooltipOwner);
		}

	}
}

/*
 * A tooltip that reuses the resources tooltip setup, but first sets its main window's "label" text
 * child, if there is one, to the %NOT_ENOUGH_RESOURCES% localization key before the base setup
 * runs.
 */
using ni;
using ni.@async;
using ni.game.based;
using ni.game.based.text;
using ni.game.based.ui;
using ni.game.gameresources;
using ni.game.gameresources.events;
using ni.ui;
using ni.utils.str;
using UnityEngine;

namespace ni.ui.tooltip
{
	public class NotEnoughResourcesTooltip : ResourcesTooltipBase
	{
		override protected void onSetup(ni.game.based.BaseObject tooltipOwner)
		{
			TextObject label = getTooltipMainWindow().getChildByName<TextObject>("label");
			if (label != null)
			{
				label.setText("%NOT_ENOUGH_RESOURCES%", string.Empty);
			}

			base.onSetup(tooltipOwner);
		}
	}
}

/*
 * A resources tooltip whose setup sets myCheckResources to false before handing over to the base
 * setup, so the base code sees it switched off.
 */
using UnityEngine;
using ni;
using ni.@async;
using ni.events;
using ni.game.based;
using ni.game.logic;
using ni.game.gameresources;
using ni.game.gameresources.events;
using ni.ui;
using ni.ui.tooltip;

namespace ni.ui.tooltip
{
	public class ProfitTooltip : ResourcesTooltipBase
	{
		override protected void onSetup(BaseObject tooltipOwner)
		{
			myCheckResources = false;
			base.onSetup(tooltipOwner);
		}
	}
}

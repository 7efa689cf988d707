/*
 * Two bottom text tooltips that differ from their base only in the myPositionOffset they set after
 * base creation, with different horizontal shifts.
 */
using ni;
using ni.game.based;
using UnityEngine;

namespace ni.ui.tooltip
{
    public class StatusPanelIconTooltip : FixedWidthTextTooltipBottom
    {
		protected override void onCreated()
		{
			base.onCreated();
			this.myPositionOffset = new Vector3(-0.38f, -2.05f, -1.0f);
		}
    }

    public class StatusPanelProfitTooltip : FixedWidthTextTooltipBottom
    {
        protected override void onCreated()
        {
            base.onCreated();
            this.myPositionOffset = new Vector3(-0.2f, -2.05f, -1.0f);
        }
    }

}

/*
 * A button that, on click and only while isTooltipEnabled is set, adds a bottom-anchored
 * fixed-width text tooltip showing myTooltipText as its child. The tooltip is removed on hover
 * leave, or by a job 2000 ms later if the pointer is not over the button. Hover enter cancels that
 * job. Each show first destroys the previous tooltip.
 */
using System;
using ni;
using ni.@async;
using ni.game.based.ui;
using ni.ui.tooltip;
using ui.tooltip;
using UnityEngine;

namespace ui
{
	public class MapButton : NIButton
	{
		public bool isTooltipEnabled = false;
		public string myTooltipText = "";

		FixedWidthTextTooltipBottom myTooltip = null;
		FunctionJob myCancelShowTooltipJob;

		public MapButton() : base() {}

		override protected void onCreated()
		{
			base.onCreated();

			addListener(delegate (NIButtonBase b)
			{
				// The flag is read at click time, so it can be changed after creation.
				if(isTooltipEnabled)
					showTooltip();
			});
		}

		public void showTooltip()
		{
			cancelShowTooltip();
			if (UnityExtensions.isRuntime())
			{
				myTooltip = createObject<FixedWidthTextTooltipBottom>(Type.GetType("ni.ui.tooltip.FixedWidthTextTooltipBottom"), true);
				// Offset places the tooltip below and slightly right of the button.
				myTooltip.myPositionOffset = new Vector3(0.26f, -2.05f, -1);
				addChild(myTooltip);
				myTooltip.myText = myTooltipText;
				myTooltip.setup(this);

				startCancelShowTooltipJob();
			}
		}

		void startCancelShowTooltipJob()
		{
			myCancelShowTooltipJob = Core.jobProcessor.queueJob(2000, delegate ()
				{
					if (!isHovered())
					{
						cancelShowTooltip();
					}
				}, "CancelShowMapButtonTooltipJob");
		}

		override protected void onHoverEnter()
		{
			base.onHoverEnter();
			Core.jobProcessor.cancelJob(myCancelShowTooltipJob);
		}

		override protected void onHoverLeave()
		{
			base.onHoverLeave();
			cancelShowTooltip();
		}

		public void cancelShowTooltip()
		{
			if (myTooltip != null)
			{
				myTooltip.destroy();
				myTooltip = null;
			}
		}
	}
}

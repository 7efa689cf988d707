/*
 * A button that, when clicked, adds a fixed-size text tooltip showing myButtonLockText as its
 * child. The tooltip is destroyed when the pointer leaves. It is also destroyed by a job 2000 ms
 * later if the pointer is not over the button then, and entering the button cancels that job. Only
 * one tooltip exists at a time, because every show first destroys the previous one.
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
	public class LockButton : NIButton
	{
		FixedSizeTextTooltip myLockTooltip = null;
		public string myButtonLockText = "";
		FunctionJob myCancelShowLockTooltipJob;

		public LockButton() : base() {}

		override protected void onCreated()
		{
			base.onCreated();

			addListener(delegate (NIButtonBase b)
			{
				showLockTooltip();
			});
		}

		public void showLockTooltip()
		{
			cancelShowTooltip();
			if (UnityExtensions.isRuntime())
			{
				myLockTooltip = createObject<FixedSizeTextTooltip>(Type.GetType("ni.ui.tooltip.FixedSizeTextTooltip"), true);
				myLockTooltip.myPositionOffset = new Vector3(-0.34f, 0, -1);
				addChild(myLockTooltip);
				myLockTooltip.myText = myButtonLockText;
				myLockTooltip.setup(this);

				startCancelShowLockTooltipJob();
			}
		}

		void startCancelShowLockTooltipJob()
		{
			myCancelShowLockTooltipJob = Core.jobProcessor.queueJob(2000, delegate ()
				{
					if (!isHovered())
					{
						cancelShowTooltip();
					}
				}, "CancelShowLockTooltipJob");
		}

		override protected void onHoverEnter()
		{
			base.onHoverEnter();
			Core.jobProcessor.cancelJob(myCancelShowLockTooltipJob);
		}

		override protected void onHoverLeave()
		{
			base.onHoverLeave();
			cancelShowTooltip();
		}

		public void cancelShowTooltip()
		{
			if (myLockTooltip != null)
			{
				myLockTooltip.destroy();
				myLockTooltip = null;
			}
		}
	}
}

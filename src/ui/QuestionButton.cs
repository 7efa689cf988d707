/*
 * A button that, when clicked, adds a profit tooltip as its child, filled with myProfitText and a
 * label key built from the button's own name. The tooltip is removed on hover leave, or by a job
 * 2000 ms later if the pointer is not over the button then. Hover enter cancels that job, and each
 * show first destroys any previous tooltip.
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
	public class QuestionButton : NIButton
	{
		ProfitTooltip myQuestionTooltip = null;
		public string myProfitText = "";
		FunctionJob myCancelShowQuestionTooltipJob;

		public QuestionButton() : base() {}

		override protected void onCreated()
		{
			base.onCreated();

			addListener(delegate (NIButtonBase b)
			{
				showProfitTooltip();
			});
		}

		public void showProfitTooltip()
		{
			cancelShowTooltip();
			if (UnityExtensions.isRuntime())
			{
				myQuestionTooltip = createObject<ProfitTooltip>(Type.GetType("ni.ui.tooltip.ProfitTooltip"), true);
				myQuestionTooltip.myPositionOffset = new Vector3(0.1f, 0, -1);
				addChild(myQuestionTooltip);
				myQuestionTooltip.myResourcesText = myProfitText;
				// Every occurrence of QuestionButton is removed from the name: a button named
				// FarmQuestionButton gets the label key %Farm_info_label%.
				string buildingName = name.Replace("QuestionButton", String.Empty);
				myQuestionTooltip.myLabelText = "%" + buildingName + "_info_label%";
				myQuestionTooltip.setup(this);

				startCancelShowQuestionTooltipJob();
			}
		}

		void startCancelShowQuestionTooltipJob()
		{
			myCancelShowQuestionTooltipJob = Core.jobProcessor.queueJob(2000, delegate ()
				{
					if (!isHovered())
					{
						cancelShowTooltip();
					}
				}, "CancelShowQuestionTooltipJob");
		}

		public void cancelShowTooltip()
		{
			if (myQuestionTooltip != null)
			{
				myQuestionTooltip.destroy();
				myQuestionTooltip = null;
			}
		}

		override protected void onHoverEnter()
		{
			base.onHoverEnter();
			Core.jobProcessor.cancelJob(myCancelShowQuestionTooltipJob);
		}

		override protected void onHoverLeave()
		{
			base.onHoverLeave();
			cancelShowTooltip();
		}
	}
}

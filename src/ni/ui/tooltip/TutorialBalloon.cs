/*
 * Tutorial tooltip with a talking-head sprite and a text balloon, placed beside the tutorial's
 * highlighted objects. getContent fixes horizontal bounds 1.5 inside the camera edges and picks
 * the right- or left-side layout. onSetup then uses those bounds to position and clamp the head,
 * sizes the text part to the text, shifts the balloon by how far the head moved, and plays the
 * popup tweens. The head tween is destroyed with the object, and every update forces z = -1.
 */
using ni.utils.str;

using UnityEngine;
using ni.game.based;
using ni.ui;
using ni.ui.tooltip;
using ni.events;
using ni.utils.math;
using ni.game.based.text;
using ni.tween;
using ni.tween.ease;
using ni.game.tutorial;
using ni.utils.camera;


namespace ni.ui.tooltip
{
	public class TutorialBalloon : TooltipBase
	{
		/// <summary>
		/// Starts true; getContent switches it to false when the right side would not fit.
		/// </summary>
		public bool isRightSideTooltip = true;

		/// <summary>
		/// Horizontal gap between the outermost target and the head, 4.5 unless setTargetDistance
		/// changes it.
		/// </summary>
		private float myTargetToHeadDistance = 4.5f;

		private string myText;

		private ITween myTalkingHeadTween;

		private SpriteObject myTalkingHead;

		private Multiline myTooltip;

		/// <summary>
		/// How far the head was moved from its layout position; the text balloon is shifted by the
		/// same amount.
		/// </summary>
		private float myOffsetX;

		private float myMaxPositionX;

		private float myMinPositionX;

		private float myMoveX;


		public TutorialBalloon()
		{

		}

		override protected BaseObject getContent()
		{
			this.myMaxPositionX = CameraUtils.getMaxX() - 1.5f;
			this.myMinPositionX = CameraUtils.getMinX() + 1.5f;
			// Example: with the camera max x at 10 the bound is 8.5. A rightmost target at 5 plus
			// the distance 4.5 gives 9.5, which is over the bound, so the left layout is used.
			// With no targets, getMaxTargetsX returns the camera minimum.
			if (this.getMaxTargetsX() + myTargetToHeadDistance > this.myMaxPositionX)
			{
				this.isRightSideTooltip = false;
			}
			string path = (!isRightSideTooltip) ? "Data/Windows/TutorialTooltip2" : "Data/Windows/TutorialTooltip";
			UIWindowBaseObject uiwindow = Core.windowManager.createAsControl<UIWindowBaseObject>(path);
			uiwindow.loadFromFile(path);
			return uiwindow;
		}

		protected override void onCreated()
		{
			base.onCreated();
			// Needed so onUpdateEvent runs and keeps z at -1.
			this.registerForUpdates();
			addDestroyHandler(new HookHandler(() =>
			{
				if (myTalkingHeadTween != null)
				{
					myTalkingHeadTween.destroy();
				}
			}));
		}



		private void setTalkingHeadPosition(Vector3 pos)
		{
			// Clamps x into [myMinPositionX, myMaxPositionX] and keeps y and z. For example, with
			// max 8.5, an x of 9.5 becomes 8.5.
			if (pos.x > this.myMaxPositionX)
			{
				myTalkingHead.transform.localPosition = new Vector3(myMaxPositionX, pos.y, pos.z);
			}
			else if (pos.x < myMinPositionX)
			{
				myTalkingHead.transform.localPosition = new Vector3(myMinPositionX, pos.y, pos.z);
			}
			else
			{
				myTalkingHead.transform.localPosition = pos;
			}
		}

		public void setBalloonText(string text)
		{
			// Must be set before onSetup; null or empty text skips the text layout entirely.
			this.myText = text;
		}

		public void setTargetDistance(float distance)
		{
			myTargetToHeadDistance = distance;
		}


		public void setMoveX(float value)
		{
			this.myMoveX = value;
		}

		private float getMaxTargetsX()
		{
			// Starts at the camera's min x, so with no objects the result is that edge.
			// getMinTargetsX mirrors this from the max edge.
			float result = CameraUtils.getMinX();
			for (int i = 0; i < TutorialManager.getObjects().Count; i++)
			{
				GameObject go = TutorialManager.getObjects()[i];
				if (go.transform.position.x > result)
				{
					result = go.transform.position.x;
				}
			}
			return result;
		}

		private float getMinTargetsX()
		{
			float result = CameraUtils.getMaxX();
			for (int i = 0; i < TutorialManager.getObjects().Count; i++)
			{
				GameObject go = TutorialManager.getObjects()[i];
				if (go.transform.position.x < result)
				{
					result = go.transform.position.x;
				}
			}
			return result;
		}

		override protected void onUpdateEvent()
		{
			base.onUpdateEvent();
			base.transform.SetZ(-1);
		}

		override protected void onSetup(BaseObject tooltipOwner)
		{

			// Reads myMaxPositionX and myMinPositionX, which only getContent assigns.
			myTalkingHead = this.getChildByName<SpriteObject>("TalkingHead");
			if (myTalkingHead != null)
			{

				Vector3 localPos = myTalkingHead.transform.localPosition;
				// With no targets, the head sits at 0.31 of the side bound plus myMoveX. Otherwise
				// it sits myTargetToHeadDistance beyond the rightmost target, or before the
				// leftmost one, and is clamped either way.
				if (TutorialManager.getObjects().Count == 0)
				{
					if (isRightSideTooltip)
					{
						this.setTalkingHeadPosition(localPos.SetX(myMaxPositionX * 0.31f + myMoveX));
					}
					else
					{
						this.setTalkingHeadPosition(localPos.SetX(myMinPositionX * 0.31f + myMoveX));
					}
				}
				else
				{
					if (isRightSideTooltip)
					{
						this.setTalkingHeadPosition(localPos.SetX(getMaxTargetsX() + myTargetToHeadDistance));
					}
					else
					{
						this.setTalkingHeadPosition(localPos.SetX(getMinTargetsX() - myTargetToHeadDistance));
					}

				}

				myOffsetX = myTalkingHead.transform.localPosition.x - localPos.x;
				DisplayObject displayObject = myTalkingHead;
				myTalkingHeadTween = TweenEngine.addTween(TweenFactory.alphaZoomEffect(ref displayObject));
			}


			myTooltip = getTooltipMainWindow();
			if (!string.IsNullOrEmpty(myText) && myTooltip != null)
			{

				TextObject field = myTooltip.getChildByName<TextObject>("TooltipText");
				field.setText(myText, string.Empty);
				Bounds textBounds = field.getBounds();
				// Width is the text width plus 20%, and height is the text height. The deltas
				// record how much part 2 grew, so the balloon can be shifted afterwards.
				float newWidth = textBounds.size.x * 1.2f;
				float deltaX = newWidth - myTooltip.getPartWidth(2);
				myTooltip.setPartWidth(2, newWidth);

				float deltaY = textBounds.size.y - myTooltip.getPartHeight(2);
				myTooltip.setPartHeight(2, textBounds.size.y);

				applyModifications();

				Vector3 pos = myTooltip.transform.localPosition;
				// On the right side the balloon moves left by deltaX, and on both sides up by
				// deltaY and by the head's offset.
				if (isRightSideTooltip)
				{
					myTooltip.transform.localPosition = new Vector3(pos.x - deltaX + myOffsetX, pos.y + deltaY, pos.z);
				}
				else
				{
					myTooltip.transform.localPosition = new Vector3(pos.x + myOffsetX, pos.y + deltaY, pos.z);
				}
				GameObject goOwner = myTooltip.gameObject;
				TweenFactory.standardPopupJump(ref goOwner,
				                               myTooltip.transform.localPosition,
				                               null);
			}
		}
	}
}

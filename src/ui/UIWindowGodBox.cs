/*
 * A reward scroll window that flies onto the screen, waits for one click, adds a bonus to the
 * "gold" variable and then opens into a larger message scroll. Control runs through four animation
 * stages: flyToRightSide brings the scroll in and sets myReadyListen when it arrives; onMouseUp
 * pays the bonus and calls flyBack; flyBack pauses time, opens the big scroll and starts listening
 * for any click; onLastClick calls disappear, which unpauses time and destroys the window. Each
 * stage runs parallel TweenChains whose timings are arranged to end together. Each stage also
 * registers a destroy handler, so chains still running are stopped when the window is destroyed.
 */
using ni;
using ni.game.based;
using ni.game.based.text;
using ni.ui;
using ni.tween;
using ni.tween.ease;
using ni.events;
using ni.time;
using ni.utils.calc;
using ni.utils.camera;
using ni.utils.math;
using UnityEngine;
using app;

namespace ui
{
	/// <summary>
	/// Window for one reward scroll; callers fill the public fields, and the main level window
	/// keeps a list of these boxes that onMouseUp removes this one from.
	/// </summary>
	public class UIWindowGodBox : UIWindowObject
	{
		/// <summary>
		/// Message shown in messageGodBoxText once the scroll is clicked; the big scroll's middle
		/// part is sized to fit it.
		/// </summary>
		public string myGodText;
		/// <summary>
		/// Amount added to the "gold" variable on the first handled click; it is also shown in the
		/// goldCoins text.
		/// </summary>
		public int myGodBonus;
		/// <summary>
		/// Final local Y that flyToRightSide moves the scroll to in its second second-long phase,
		/// after the box rises from 0 to 1.
		/// </summary>
		public float myYPos;
		
		public SpriteObject myQuestionScroll;
		private SpriteObject myLightScroll;
		private SpriteObject myLight;
		private SpriteObject myQuestionSprite;
		private Multiline myBigScroll;
		private Multiline myBigScroll2;
		private TextObject myMessageGodBoxText;
		private TextObject myLabel;
		private SpriteObject myGoldIcon;
		private TextObject myGoldCoins;
		
		/// <summary>
		/// Becomes true only when flyToRightSide's move chain completes, and is cleared on the
		/// first handled mouse-up, so the bonus is paid once per box.
		/// </summary>
		private bool myReadyListen;
		
		/// <summary>
		/// Click subscription made when flyBack's fade chain completes; onLastClick uses it to
		/// unsubscribe.
		/// </summary>
		private IListenerHolder myLastClickHolder;
		
		
		public UIWindowGodBox() : base()
		{
			
		}
		
		/// <summary>
		/// Looks up the named child display objects and wires the scrolls to this window's event
		/// handling. The colliders of both big scrolls are turned off, so clicks hit the window's
		/// own collider, which is registered for hover here.
		/// </summary>
		protected override void onCreated()
		{
			base.onCreated();
			
			myQuestionScroll = getChildByName<SpriteObject>("questionScroll");
			
			myLightScroll = getChildByName<SpriteObject>("lightScroll");
			myLight = getChildByName<SpriteObject>("light");
			myQuestionSprite = getChildByName<SpriteObject>("questionSprite");
			
			myBigScroll = getChildByName<Multiline>("bigScroll");
			myBigScroll.setWindowEventsHandler(this);
			myBigScroll.gameObject.GetComponent<Collider>().enabled = false;
			
			if(myBigScroll != null)
			{
				myBigScroll.setActive(false);
			}
			
			myBigScroll2 = getChildByName<Multiline>("bigScroll2");
			myBigScroll2.setWindowEventsHandler(this);
			myBigScroll2.gameObject.GetComponent<Collider>().enabled = false;
			
			myMessageGodBoxText = getChildByName<TextObject>("messageGodBoxText");
			myLabel = getChildByName<TextObject>("label");
			myGoldIcon = getChildByName<SpriteObject>("goldIcon");
			myGoldCoins = getChildByName<TextObject>("goldCoins");
			
			myQuestionScroll.setWindowEventsHandler(this);
			
			registerHoverCollider(gameObject.GetComponent<Collider>());
			
		}
		
		
		/// <summary>
		/// Handles the click that dismisses the opened big scroll. It unsubscribes first so that
		/// later clicks cannot start disappear again, and it turns the building info popup back on
		/// after flyBack turned it off.
		/// </summary>
		private void onLastClick(MouseClickEvent evt)
		{
			myLastClickHolder.unlisten();
			
			if(EgyptBootManager.myLevelMainUIWindow != null)
			{
				EgyptBootManager.myLevelMainUIWindow.setBuildingInfoPopupEnabled(true);
			}
			
			disappear();
		}
		
		
		/// <summary>
		/// Does nothing until flyToRightSide has finished and set myReadyListen.
		/// </summary>
		protected override void onMouseUp()
		{
			if(myReadyListen)
			{
				myReadyListen = false;
				
				Core.eventRouter.fireEvent(new ni.game.gameresources.events.ActionEvent("questionScroll:Clicked", this));
				
				myQuestionScroll.setHoverable(false);
				
				// The box leaves the main window's list before the remaining boxes are
				// repositioned, so they can close the gap.
				EgyptBootManager.myLevelMainUIWindow.removeGodBox(this);
				EgyptBootManager.myLevelMainUIWindow.moveGodBoxes();
				
				if(myMessageGodBoxText != null)
				{
					myMessageGodBoxText.setText(myGodText);
					
					if(myBigScroll != null)
					{
						// Part 2 of each multiline scroll is set to the height of the message
						// text; applyModifications then rebuilds it. For example, a message 1.5
						// units tall gives a middle part 1.5 tall.
						myBigScroll.setPartHeight(2, myMessageGodBoxText.getBounds().size.y);
						myBigScroll.applyModifications();
					}
					
					if(myBigScroll2 != null)
					{
						myBigScroll2.setPartHeight(2, myMessageGodBoxText.getBounds().size.y);
						myBigScroll2.applyModifications();
					}
				}
				
				setTextAsIs("goldCoins", myGodBonus.ToString());
				
				// The level's logic manager is checked first and the global one only as a
				// fallback.
				CalcVarBase gold = Core.logicManager.getVariable("gold");
				
				if(gold == null)
				{
					gold = Core.globalLogicManager.getVariable("gold");
				}
				
				if(gold == null)
				{
					Debug.LogError("Cannot find CalcVar: gold");
				}
				
				// The current value is read as a float and the bonus added to it; for example,
				// gold 120 with myGodBonus 30 is set to 150.
				float nextValue = TypeConvert.asFloat(gold.getValue()) + myGodBonus;
				
				gold.setValue(nextValue);
				
				flyBack();
			}
		}
		
		
		/// <summary>
		/// Opens the big scroll at the parent's origin while time is paused. Every chain here lasts
		/// about one second: the X scale 0.5+0.5+0.12 s, the Y scale 0.5+0.5 s, the moves 1 s, and
		/// the fades 0.5+0.001+0.249+0.001+0.249 s. The window's start position is captured when
		/// the move tweens are built.
		/// </summary>
		private void flyBack()
		{
			Core.audioManager.playSound("flying scrolls_1", false, 8);
			
			TimeManager.setPause(true);
			
			if(EgyptBootManager.myLevelMainUIWindow != null)
			{
				EgyptBootManager.myLevelMainUIWindow.setBuildingInfoPopupEnabled(false);
			}
			
			// X squashes to 0.8, springs out to 1.04 with an exponential ease, then settles back
			// to 1, while Y only dips to 0.8 and returns.
			Tween scaleXTweenM = new Tween(0.5f, 1, 0.8f, EaseLinear.easeNone,
				delegate(object value) {
					float v = (float)value;
					transform.localScale = transform.localScale.SetX(v);
				}, false);
			
			Tween scaleXTweenA = new Tween(0.5f, 0.8f, 1.04f, EaseExponential.easeIn,
				delegate(object value) {
					float v = (float)value;
					transform.localScale = transform.localScale.SetX(v);
				}, false);
			
			Tween scaleXTweenF = new Tween(0.12f, 1.04f, 1f, EaseLinear.easeNone,
				delegate(object value) {
					float v = (float)value;
					transform.localScale = transform.localScale.SetX(v);
				}, false);
			
			Tween[] scaleXTweens = {
				scaleXTweenM,
				scaleXTweenA,
				scaleXTweenF
			};
			
			Tween scaleYTweenM = new Tween(0.5f, 1, 0.8f, EaseLinear.easeNone,
				delegate(object value) {
					float v = (float)value;
					transform.localScale = transform.localScale.SetY(v);
				}, false);
			
			Tween scaleYTweenF = new Tween(0.5f, 0.8f, 1f, EaseLinear.easeNone,
				delegate(object value) {
					float v = (float)value;
					transform.localScale = transform.localScale.SetY(v);
				}, false);
			
			
			Tween[] scaleYTweens = {
				scaleYTweenM,
				scaleYTweenF
			};

			
			// Both axes move from wherever the box is now to 0, so the opened scroll ends up
			// centred in its parent.
			Tween moveTweenX = new Tween(1f, transform.localPosition.x, 0f, EaseExponential.easeIn,
				delegate(object value) {
					float v = (float)value;
					transform.SetLocalX(v);
				}, false);
			
			Tween[] moveTweenXArray = {
				moveTweenX
			};
			
			
			Tween moveTweenY = new Tween(1f, transform.localPosition.y, 0f,	EaseLinear.easeNone,
					delegate(object value) {
						float v = (float)value;
						transform.SetLocalY(v);
					}, false);
			
			Tween[] moveTweenYArray = {
				moveTweenY
			};
			
			
			// First half second: the small scroll, its glow, the light and the question sprite
			// fade out together.
			Tween fadeTweenM = new Tween(0.5f, 1, 0f, EaseExponential.easeIn,
					delegate(object value) {
						float v = (float) value;
						
						myQuestionScroll.setAlpha(v);
						myLightScroll.setAlpha(v);
						myLight.setAlpha(v);
						myQuestionSprite.setAlpha(v);
					}, false);
			
			// This near-zero-length tween acts as a one-shot step. It swaps the small scroll for
			// the big one, hides the text items and bigScroll2, and sets the big scroll and all of
			// its DisplayObject children to alpha 0 so they can fade in.
			Tween fadeTweenA = new Tween(0.001f, 0f, 0f, EaseLinear.easeNone,
					delegate(object value) {
						myQuestionScroll.setActive(false);
						myBigScroll.setActive(true);
						myMessageGodBoxText.setActive(false);
						myLabel.setActive(false);
						myGoldIcon.setActive(false);
						myGoldCoins.setActive(false);
						myBigScroll2.setActive(false);
						
						myBigScroll.setAlpha(0f);
						foreach(DisplayObject child in myBigScroll.gameObject.GetComponentsInChildren<DisplayObject>())
						{
							child.setAlpha(0f);
						}
					}, false);
			
			// Fades the big scroll and all of its children in together over about a quarter
			// second.
			Tween fadeTweenR = new Tween(0.249f, 0f, 1, EaseExponential.easeIn,
					delegate(object value) {
						float v = (float) value;
						
						myBigScroll.setAlpha(v);
						foreach(DisplayObject child in myBigScroll.gameObject.GetComponentsInChildren<DisplayObject>())
						{
							child.setAlpha(v);
						}
					}, false);
			
			// Another one-shot step that shows the message text, label, gold icon, coin count and
			// bigScroll2 again.
			Tween fadeTweenB = new Tween(0.001f, 0f, 0f, EaseLinear.easeNone,
					delegate(object value) {
						myBigScroll2.setActive(true);
						myMessageGodBoxText.setActive(true);
						myLabel.setActive(true);
						myGoldIcon.setActive(true);
						myGoldCoins.setActive(true);
					}, false);
			
			// bigScroll2 starts fully visible and fades to 0 during the last quarter second.
			Tween fadeTweenC = new Tween(0.249f, 1, 0f, EaseExponential.easeIn,
					delegate(object value) {
						float v = (float) value;
						
						myBigScroll2.setAlpha(v);
					}, false);
			
			Tween[] fadeTweens = {
				fadeTweenM,
				fadeTweenA,
				fadeTweenR,
				fadeTweenB,
				fadeTweenC
			};
			
			// When the last fade ends, the window is removed and added back as a Popup window, and
			// only then does it subscribe to clicks for onLastClick.
			fadeTweens[fadeTweens.Length - 1].setTweenCompletedDelegate(delegate() {
				
				Core.windowManager.removeWindow(this);
				Core.windowManager.addWindow(this, WindowType.Popup);
				
				myLastClickHolder = listenEvents<MouseClickEvent>(onLastClick, false);
			});
			
			TimeManager.setPause(true);
			
			ITween scaleXT = TweenEngine.addTween(new TweenChain(scaleXTweens));
			ITween scaleYT = TweenEngine.addTween(new TweenChain(scaleYTweens));
			ITween moveXT = TweenEngine.addTween(new TweenChain(moveTweenXArray));
			ITween moveYT = TweenEngine.addTween(new TweenChain(moveTweenYArray));
			ITween fadeT = TweenEngine.addTween(new TweenChain(fadeTweens));
			
			// Stops all five chains if the window is destroyed while they are still running.
			addDestroyHandler(new HookHandler(delegate { 
				scaleXT.destroy();
				scaleYT.destroy();
				moveXT.destroy();
				moveYT.destroy();
				fadeT.destroy();
			}) );
		}
		
		
		/// <summary>
		/// Closes the opened scroll and destroys the window. The fade chain lasts 0.129+0.001+0.12
		/// = 0.25 s and its end calls destroy. The 1.25 s rise of Y from 0 to 2.5 is therefore cut
		/// short by the destroy handler after about 0.25 s, at a Y near 0.5.
		/// </summary>
		private void disappear()
		{
			// Undoes the pause set by flyBack.
			TimeManager.setPause(false);
			
			Tween scaleXTween = new Tween(0.25f, 1f, 1.2f, EaseLinear.easeNone, 
				delegate(object value) {
					float v = (float)value;
					transform.localScale = transform.localScale.SetX(v);
				}, false);
			
			Tween[] scaleXTweens = {
				scaleXTween
			};
			
			Tween scaleYTween = new Tween(0.25f, 1f, 1.2f, EaseLinear.easeNone, 
				delegate(object value) {
					float v = (float)value;
					transform.localScale = transform.localScale.SetY(v);
				}, false);
			
			Tween[] scaleYTweens = {
				scaleYTween
			};
			
			Tween moveTween = new Tween(1.25f, 0f, 2.5f, EaseLinear.easeNone, 
				delegate(object value) {
					float v = (float)value;
					transform.SetLocalY(v);
				}, false);
			
			Tween[] moveTweenArray = {
				moveTween
			};
			
			// bigScroll2 first fades back up to 1 over the big scroll, and then everything it
			// covers is hidden in a single step.
			Tween fadeTweenA = new Tween(0.129f, 0f, 1, EaseLinear.easeNone,
					delegate(object value) {
						float v = (float) value;
						
						myBigScroll2.setAlpha(v);
					}, false);
			
			Tween fadeTweenB = new Tween(0.001f, 0f, 0f, EaseLinear.easeNone,
					delegate(object value) {
						myMessageGodBoxText.setActive(false);
						myLabel.setActive(false);
						myGoldIcon.setActive(false);
						myGoldCoins.setActive(false);
						
						myBigScroll2.setActive(false);
					}, false);
			
			// The big scroll fades out last, and when this tween ends the window is destroyed.
			Tween fadeTweenC = new Tween(0.12f, 1, 0f, EaseLinear.easeNone,
					delegate(object value) {
						float v = (float) value;
						
						if(myBigScroll != null)
						{
							myBigScroll.setAlpha(v);
						}
					}, false);
			
			Tween[] fadeTweens = {
				fadeTweenA,
				fadeTweenB,
				fadeTweenC
			};
			
			Core.eventRouter.fireEvent(new ni.game.gameresources.events.ActionEvent("bigScroll:Away", this));
			
			fadeTweens[fadeTweens.Length - 1].setTweenCompletedDelegate(delegate() {
				destroy();
			});
			
			ITween scaleXT = TweenEngine.addTween(new TweenChain(scaleXTweens));
			ITween scaleYT = TweenEngine.addTween(new TweenChain(scaleYTweens));
			ITween moveT = TweenEngine.addTween(new TweenChain(moveTweenArray));
			ITween fadeT = TweenEngine.addTween(new TweenChain(fadeTweens));
			
			addDestroyHandler(new HookHandler(delegate { 
				scaleXT.destroy();
				scaleYT.destroy();
				moveT.destroy();
				fadeT.destroy();
			} ));
		}
		
		
		/// <summary>
		/// Entry animation. The scroll pops in, rises, pauses, then slides to the right edge while
		/// moving to myYPos, and only then becomes clickable. The scale chain lasts 2.0 s, while
		/// the move, Y and fade chains last 1.75 s each; the arrival logic is tied to the end of
		/// the move chain.
		/// </summary>
		public void flyToRightSide()
		{
			Core.eventRouter.fireEvent(new ni.game.gameresources.events.ActionEvent("questionScroll:Appear", this));
			
			Core.audioManager.playSound("flying scrolls", false, 8);
			// A second copy of the sound is queued under the job name flySound2 with a delay of
			// 1000.
			Core.gameplayProcessor.queueJob(1000, delegate() {
				Core.audioManager.playSound("flying scrolls", false, 8);
			}, "flySound2");
			
			// Scale runs 0.4→1.1→1, holds, shrinks to 0.6, holds, then grows 0.6→1.1→1. The tweens
			// with empty setters only spend time in the chain.
			Tween scaleTweenA = new Tween(0.25f, 0.4f, 1.1f, EaseExponential.easeIn, 
				delegate(object value) {
					float v = (float)value;
					transform.localScale = new Vector3(v, v, transform.localScale.z);
				}, false);
			
			Tween scaleTweenB = new Tween(0.25f, 1.1f, 1, EaseLinear.easeNone, 
				delegate(object value) {
					float v = (float)value;
					transform.localScale = new Vector3(v, v, transform.localScale.z);
				}, false);
			
			Tween scaleTweenC = new Tween(0.5f, 1, 1, EaseLinear.easeNone, 
				delegate(object value) {
				}, false);
			
			Tween scaleTweenD = new Tween(0.25f, 1, 0.6f, EaseExponential.easeIn, 
				delegate(object value) {
					float v = (float)value;
					transform.localScale = new Vector3(v, v, transform.localScale.z);
				}, false);
			
			Tween scaleTweenE = new Tween(0.25f, 1, 1, EaseLinear.easeNone, 
				delegate(object value) {
				}, false);
			
			Tween scaleTweenF = new Tween(0.25f, 0.6f, 1.1f, EaseExponential.easeIn, 
				delegate(object value) {
					float v = (float)value;
					transform.localScale = new Vector3(v, v, transform.localScale.z);
				}, false);
			
			Tween scaleTweenG = new Tween(0.25f, 1.1f, 1, EaseLinear.easeNone, 
				delegate(object value) {
					float v = (float)value;
					transform.localScale = new Vector3(v, v, transform.localScale.z);
				}, false);
			
			Tween[] scaleTweens = {
				scaleTweenA,
				scaleTweenB,
				scaleTweenC,
				scaleTweenD,
				scaleTweenE,
				scaleTweenF,
				scaleTweenG
			};
			
			// In the first second Y goes 0→0.5→1 and then holds; after that only X changes, over
			// 0.75 s.
			Tween moveTweenY1 = new Tween(0.25f, 0f, 0.5f, EaseExponential.easeIn,
					delegate(object value) {
						float v = (float) value;
						
						transform.SetLocalY(v);
					}, false);
			
			
			Tween moveTweenY2 = new Tween(0.25f, 0.5f, 1f, EaseExponential.easeIn,
					delegate(object value) {
						float v = (float) value;
						
						transform.SetLocalY(v);
					}, false);
			
			
			Tween holdTween = new Tween(0.5f, 1f, 1f, EaseLinear.easeNone,
					delegate(object value) {
					}, false);
			
			
			// The target X is captured now: the camera's max X minus half the scroll's width,
			// which keeps the scroll's half-width to the left of that edge.
			Tween moveTweenX = new Tween(0.75f, 0f, CameraUtils.getMaxX() - myQuestionScroll.getSize().x / 2, EaseExponential.easeIn,
					delegate(object value) {
						float v = (float) value;
						
						transform.SetLocalX(v);
					}, false);

			
			Tween[] moveTweens = {
				moveTweenY1,
				moveTweenY2,
				holdTween,
				moveTweenX
			};
			
			
			// Does nothing for the first second, matching the first three move tweens, so the two
			// Y chains never write Y at the same time. From 1 s to 1.75 s Y goes from 1 to myYPos
			// while X slides.
			Tween moveYTweenA = new Tween(1, 1f, 1f, EaseLinear.easeNone,
					delegate(object value) {
					}, false);
			
			Tween moveYTweenB = new Tween(0.75f, 1f, myYPos, EaseLinear.easeNone,
					delegate(object value) {
						float v = (float) value;
						
						transform.SetLocalY(v);
					}, false);
			
			Tween[] moveYTweens = {
				moveYTweenA,
				moveYTweenB
			};
			
			// The scroll parts fade in, stay visible, fade out, stay hidden for 0.25 s, then fade
			// back in: 0.25+0.75+0.25+0.25+0.25 = 1.75 s.
			Tween fadeTweenA = new Tween(0.25f, 0f, 1f, EaseExponential.easeIn,
					delegate(object value) {
						float v = (float) value;
						
						myQuestionScroll.setAlpha(v);
						myLightScroll.setAlpha(v);
						myLight.setAlpha(v);
						myQuestionSprite.setAlpha(v);
					}, false);
			
			Tween fadeTweenB = new Tween(0.75f, 1, 1f, EaseLinear.easeNone,
					delegate(object value) {
					}, false);
			
			Tween fadeTweenC = new Tween(0.25f, 1f, 0f, EaseExponential.easeIn,
					delegate(object value) {
						float v = (float) value;
						
						myQuestionScroll.setAlpha(v);
						myLightScroll.setAlpha(v);
						myLight.setAlpha(v);
						myQuestionSprite.setAlpha(v);
					}, false);
			
			Tween fadeTweenD = new Tween(0.25f, 1f, 1f, EaseLinear.easeNone,
					delegate(object value) {
					}, false);
			
			Tween fadeTweenE = new Tween(0.25f, 0f, 1f, EaseExponential.easeIn,
					delegate(object value) {
						float v = (float) value;
						
						myQuestionScroll.setAlpha(v);
						myLightScroll.setAlpha(v);
						myLight.setAlpha(v);
						myQuestionSprite.setAlpha(v);
					}, false);
			
			Tween[] fadeTweens = {
				fadeTweenA,
				fadeTweenB,
				fadeTweenC,
				fadeTweenD,
				fadeTweenE
			};
			
			
			// Looping glow pulses: the scroll glow completes a cycle every 1 s and the light every
			// 2.2 s.
			Tween[] blinkingTweens = {
				new Tween(0.5f, 0f, 1f, EaseLinear.easeNone,
					delegate(object value) {
						float v = (float) value;
						
						myLightScroll.setAlpha(v);
					}, false),
				new Tween(0.5f, 1, 0f, EaseLinear.easeNone,
					delegate(object value) {
						float v = (float) value;
						
						myLightScroll.setAlpha(v);
					}, false)
			};
			
			Tween[] blinkingTweens2 = {
				new Tween(1.1f, 0f, 1f, EaseLinear.easeNone,
					delegate(object value) {
						float v = (float) value;
						
						myLight.setAlpha(v);
					}, false),
				new Tween(1.1f, 1, 0f, EaseLinear.easeNone,
					delegate(object value) {
						float v = (float) value;
						
						myLight.setAlpha(v);
					}, false)
			};
			
			// The light's X and Y Euler angles are taken from myLightScroll at this moment, and
			// only Z is animated, turning once every 4 s.
			Vector3 rotation0 = myLightScroll.transform.localRotation.eulerAngles;
			
			Tween[] rotateTweens = {
				new Tween(4, 0f, 360, EaseLinear.easeNone,
					delegate(object value) {
						float v = (float) value;
						
						myLight.transform.localRotation = Quaternion.Euler(rotation0.x, rotation0.y , v);
					}, false)
			};
			
			
			// On arrival the rotation and blinking loops start repeating, with their own destroy
			// handler; hover is enabled and readiness for onMouseUp is set.
			moveTweens[moveTweens.Length - 1].setTweenCompletedDelegate(delegate() {
				ITween rotT = TweenEngine.addTween(new TweenChain(rotateTweens).repeatable(true));
				ITween blinkT = TweenEngine.addTween(new TweenChain(blinkingTweens).repeatable(true));
				ITween blinkT2 = TweenEngine.addTween(new TweenChain(blinkingTweens2).repeatable(true));
				
				addDestroyHandler(new ni.events.HookHandler(delegate { 
					rotT.destroy();
					blinkT.destroy();
					blinkT2.destroy();
				} ));
				
				myQuestionScroll.setHoverable(true);
				
				Core.eventRouter.fireEvent(new ni.game.gameresources.events.ActionEvent("questionScroll:Away", this));
				
				myReadyListen = true;
			});
			
			ITween scaleT = TweenEngine.addTween(new TweenChain(scaleTweens));
			ITween moveT = TweenEngine.addTween(new TweenChain(moveTweens));
			ITween moveYT = TweenEngine.addTween(new TweenChain(moveYTweens));
			ITween fadeT = TweenEngine.addTween(new TweenChain(fadeTweens));
			
			addDestroyHandler(new ni.events.HookHandler(delegate { 
				scaleT.destroy();
				moveT.destroy();
				moveYT.destroy();
				fadeT.destroy();
			} ));
		}
		
		
		/// <summary>
		/// Slides the box vertically to newPos.y over 0.75 s. The X and Z of newPos are ignored,
		/// and nothing happens if the position is already equal. Hover is off while the box moves
		/// and is turned back on when the tween completes. Each call adds another destroy handler.
		/// </summary>
		public void move(Vector3 newPos)
		{
			if(newPos != transform.localPosition)
			{
				myQuestionScroll.setHoverable(false);
				
				ITween moveTween = new Tween(0.75f, transform.localPosition.y, newPos.y, EaseLinear.easeNone,
							delegate(object value) {
								float v = (float) value;
								
								transform.SetLocalY(v);
							}, false);
				
				moveTween.setTweenCompletedDelegate(delegate() {
					myQuestionScroll.setHoverable(true);
				});
				
				TweenEngine.addTween(moveTween);
				
				addDestroyHandler(new HookHandler(delegate { 
					moveTween.destroy();
				} ));
			}
		}
	}
}

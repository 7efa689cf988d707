/*
 * Plays a scripted conversation as a sequence of frames in a popup window. BriefingFrame holds one
 * step: optional left and right portrait paths, an optional left or right text key, and a time.
 * Briefing loads its frames from JSON. start shows the frame at myCurrentFrame, sets its
 * portraits, text and balloon, and animates the balloon in. It then queues a job with the frame's
 * time that calls startNextFrame, which moves the index on and calls start again. Once the index
 * passes the last frame, start destroys the popup and the briefing itself.
 */
using System;
using ni.algo;
using ni.algo.types;
using ni.game.based;
using ni.game.based.text;
using ni.utils;
using ni.ui;
using UnityEngine;
using System.Collections.Generic;
using ni.utils.log;
using ni.serialization;
using ni.utils.str;
using ni.tween;
using ni.@async;
using ni.tween.ease;


namespace ni.game.briefings {

	/// <summary>
	/// Text fields are locale keys looked up through Core.locale when shown; myTime is passed to
	/// the job processor when the frame is queued.
	/// </summary>
	public class BriefingFrame : ISerializable {

		public string myLeftPath;
		public string myRightPath;
		public string myLeftText;
		public string myRightText;
		public int myTime;
		
		public BriefingFrame() {
		}
		
		/// <summary>
		/// Path and text keys are written only when StringUtils.isValidString accepts them, while
		/// time is always written; unSerialize reads an absent key back as an empty string.
		/// </summary>
		public void serialize(JsonSerializer serializer) {
			if (StringUtils.isValidString (myLeftPath))
				serializer.add("left", myLeftPath);
			
			if (StringUtils.isValidString (myRightPath))
				serializer.add("right", myRightPath);
			
			if (StringUtils.isValidString (myLeftText))
				serializer.add("leftText", myLeftText);
			
			if (StringUtils.isValidString (myRightText))
				serializer.add("rightText", myRightText);
			
			serializer.add("time", myTime);
		}
		
		public void unSerialize(JsonSerializer serializer) {
			myLeftPath = serializer.getString("left", string.Empty);
			myRightPath = serializer.getString("right", string.Empty);
			myLeftText = serializer.getString("leftText", string.Empty);
			myRightText = serializer.getString("rightText", string.Empty);
			myTime = serializer.getInt("time", 0);
		}
		
	}
	
	public class Briefing : Destroyable, ISerializable {
		
		/// <summary>
		/// Frames in play order; unSerialize appends to this list without clearing it, so loading
		/// twice doubles the frames.
		/// </summary>
		private List<BriefingFrame> myFrames = new List<BriefingFrame>();
		
		/// <summary>
		/// Index of the frame that start shows; start treats any value at or past the frame count
		/// as the end of the briefing.
		/// </summary>
		private int myCurrentFrame = 0;
		
		private FunctionJob myBriefingJob;
		
		private ni.ui.UIWindowBriefing framePopup;
		
		private string myName;
		
		private Multiline myBalloon;
		
		/// <summary>
		/// Balloon position captured the first time the balloon is found; it is the anchor both
		/// balloon animations return to.
		/// </summary>
		private Vector3 myBalloonStartPosition;
		
		public Briefing() : base (null) {
			
		}
		
		public void serialize(JsonSerializer serializer) {
			serializer.add("name", myName);
			JsonSerializer.Array framesArray = serializer.addArray("frames");
			foreach (BriefingFrame frame in myFrames) {
				frame.serialize(framesArray.addItem ());
			}
		}
		
		public void unSerialize(JsonSerializer serializer) {
			this.myName = serializer.getString ("name", string.Empty);
			
			JsonSerializer.Array framesArray = serializer.getArray ("frames");
			for (int i = 0; i < framesArray.size (); ++i) {
				JsonSerializer frameSerializer = framesArray.getItem (i);
				BriefingFrame frame = new BriefingFrame();
				frame.unSerialize (frameSerializer);
				myFrames.Add (frame);
			}
		}
		
		public void start () {
			if (myCurrentFrame < myFrames.Count) {
				BriefingFrame frame = myFrames[myCurrentFrame];

				// The popup is opened once and reused for every following frame.
				if (framePopup == null) {
					framePopup = Core.windowManager.openWindow<UIWindowBriefing> ("Data/Windows/BriefingScreen", WindowType.Popup);
				}
				
				SpriteObject spriteLeft = framePopup.getChildByName<SpriteObject>("LeftCharacter");
				SpriteObject spriteLeftBack = framePopup.getChildByName<SpriteObject>("LeftCharacterBack");
				SpriteObject spriteRight = framePopup.getChildByName<SpriteObject>("RightCharacter");
				SpriteObject spriteRightBack = framePopup.getChildByName<SpriteObject>("RightCharacterBack");
				
				if (StringUtils.isValidString(frame.myLeftPath)) {
					spriteLeft.setSprite (frame.myLeftPath);
					spriteLeft.gameObject.SetActive (true);
					spriteLeftBack.gameObject.SetActive (true);
				} else {
					spriteLeft.gameObject.SetActive (false);
					spriteLeftBack.gameObject.SetActive (false);
				}
				
				if (StringUtils.isValidString(frame.myRightPath)) {
					spriteRight.setSprite (frame.myRightPath);
					spriteRight.gameObject.SetActive (true);
					spriteRightBack.gameObject.SetActive (true);
				} else {
					spriteRight.gameObject.SetActive (false);
					spriteRightBack.gameObject.SetActive (false);
				}
				
				if (myBalloon == null) {
					myBalloon = framePopup.getChildByName<Multiline> ("Balloon");
					myBalloonStartPosition = myBalloon.transform.localPosition;
				}
				
				TextObject frameText = framePopup.getChildByName<TextObject> ("Text");
				if (frameText != null)
					frameText.gameObject.SetActive (true);
				if (myBalloon != null)
					myBalloon.gameObject.SetActive (true);

				// Left text takes precedence when both keys are set. The speaking side gets its
				// own balloon texture and full opacity, while the other portrait is drawn at alpha
				// 0.3. The text is set before resizeBalloon so the balloon fits the new bounds.
				if (StringUtils.isValidString(frame.myLeftText)) {
					if (myBalloon != null) {
						myBalloon.setTexture("Textures/briefing/txtbar_1");
					}

					framePopup.setText ("Text", Core.locale.get (frame.myLeftText));
					resizeBalloon();

					Renderer renderer = spriteRight.GetComponent<Renderer>();
					Material material = new Material(Shader.Find("Sprites/Default"));
					material.SetColor("_Color", new Color(1, 1, 1, 0.3f));
					renderer.sharedMaterial = material;

					renderer = spriteLeft.GetComponent<Renderer>();
					material = new Material(Shader.Find("Sprites/Default"));
					material.SetColor("_Color", new Color(1, 1, 1, 1));
					renderer.sharedMaterial = material;
				} else if (StringUtils.isValidString(frame.myRightText)) {
					if (myBalloon != null) {
						myBalloon.setTexture("Textures/briefing/txtbar_2");
					}

					framePopup.setText ("Text", Core.locale.get (frame.myRightText));
					resizeBalloon();

					Renderer renderer = spriteLeft.GetComponent<Renderer>();
					Material material = new Material(Shader.Find("Sprites/Default"));
					material.SetColor("_Color", new Color(1, 1, 1, 0.3f));
					renderer.sharedMaterial = material;

					renderer = spriteRight.GetComponent<Renderer>();
					material = new Material(Shader.Find("Sprites/Default"));
					material.SetColor("_Color", new Color(1, 1, 1, 1));
					renderer.sharedMaterial = material;
				}
				else {
					TextObject myText = framePopup.getChildByName<TextObject> ("Text");
					if (myText != null)
						myText.gameObject.SetActive (false);

					if (myBalloon != null) {
						myBalloon.gameObject.SetActive (false);
					}
				}
				
				// Left text puts the balloon 0.5 left of its start position, anything else 0.5
				// right. The tweens below bring it back to the start position and scale it from
				// 0.7 through 1.06 to 1.0.
				float ballonDiffX = StringUtils.isValidString(frame.myLeftText)?-0.5f:0.5f;
				myBalloon.transform.localScale = new Vector3(0.7f, 0.7f, 1);
				myBalloon.transform.SetLocalX (myBalloonStartPosition.x + ballonDiffX);
				
				ITween tween1 = TweenEngine.addTween (new TweenChain(new Tween (0.25f, 0.7f, 1.06f, EaseExponential.easeOut, delegate(object value) {
					float scale = (float)value;
					myBalloon.transform.localScale = new Vector3(scale,scale,1);
				}), new Tween (0.1f, 1.06f, 1.0f, EaseLinear.easeNone, delegate(object value) {
					float scale = (float)value;
					myBalloon.transform.localScale = new Vector3(scale,scale,1);
				})));
				
				ITween tween2 = TweenEngine.addTween (new Tween (0.25f, ballonDiffX, 0.0f, null, delegate(object value) {
					myBalloon.transform.localPosition = 
						new Vector3(myBalloonStartPosition.x + (float)value, myBalloonStartPosition.y, myBalloonStartPosition.z);
				}));
				
				// Ties both tweens to the balloon's lifetime, destroying them when it is
				// destroyed.
				myBalloon.addDestroyHandler(delegate() {
					tween1.destroy();
					tween2.destroy();
				});
				
				// Keeping the job lets cancelJob stop the queued advance to the next frame.
				myBriefingJob = Core.jobProcessor.queueJob (frame.myTime, delegate() {
					startNextFrame ();
				}, "BriefingJob");
			}
			else {
				if (framePopup != null)
					framePopup.destroy ();

				destroy ();
			}
		}

		/// <summary>
		/// Grows the balloon when the text is taller than 1.47 units: bounds of 2.0 set part 2 to
		/// 0.53, and the text is then placed half the balloon's height down. The balloon itself
		/// then sits at 0.64 plus half its height, so a 2-unit balloon ends at 1.64.
		/// </summary>
		private void resizeBalloon() {
			TextObject myText = framePopup.getChildByName<TextObject> ("Text");
			if (myText != null && myBalloon != null) {
				if (myText.getBounds().size.y > 1.47f) {
					myBalloon.setPartHeight (2, myText.getBounds ().size.y - 1.47f);
					myBalloon.applyModifications();
					myText.gameObject.transform.SetLocalY (- myBalloon.getWindowHeight()/2);
				}
			}
			
			if (myBalloon != null) {
				myBalloon.gameObject.transform.SetLocalY(0.64f + myBalloon.getWindowHeight()/2);
			}
		}
		
		public void startNextFrame() {
			++myCurrentFrame;
			start ();
		}
		
		public void cancelJob() {
			if (myBriefingJob != null)
				Core.jobProcessor.cancelJob(myBriefingJob);
		}
	}
}

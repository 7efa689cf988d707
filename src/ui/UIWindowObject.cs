/*
 * Base window with shared layout. On creation it adds a border (nothing unless a subclass
 * overrides setupBorder) and pins the logo, back button background and play button background to
 * the camera edges. It also wires the back button, shows the profile's total coins and sizes the
 * horizontal text bar. Subclasses call base.onCreated first and may call setupHorizontalBar again
 * with their own text. Screen-size changes re-pin the edge elements.
 */
using System.Collections.Generic;
using ni;
using ni.game.based;
using ni.game.based.ui;
using ni.ui;
using UnityEngine;
using ni.game.based.text;
using ni.serialization;
using ni.screen;
using ni.utils.str;
using app;
using ni.utils.camera;


namespace ui
{
	/// <summary>
	/// Окно с кнопкой закрытия.
	/// </summary>
	public class UIWindowObject : UIWindowBaseObject
	{
		
		
		protected List<NIButton> buttonsToShow;			
		protected UIBorderBase myBorder;

		protected TextObject myTotalCoinsText;
		
		protected Multiline myHorizontalBar;
		
		public UIWindowObject() : base()
		{
		}
		
		/// <summary>
		/// Действия при создании объекта окна.
		/// </summary>
		protected override void onCreated()
		{
			base.onCreated();
			
			setupBorder();
			setLogoPosition();
			setupBackButton();
			setPlayButtonPosition();
			
			myTotalCoinsText = getChildByName<TextObject>("total_coins_text");
			setupTotalCoinsText();
			
			myHorizontalBar = getChildByName<Multiline>("TextBarMultiline");
			setupHorizontalBar();
		}
		
		protected virtual void setupBorder()
		{			
		}

		private void setupBackButton()
		{
			setBackButtonPosition();
			var back = getChildByName<NIButton>("BackButton");
			if (back != null)
			{
				back.addListener(delegate(NIButtonBase btn)
				                 {
									Core.audioManager.playSound("mouse_click");
									// Only the CloseWindow action destroys the window here; for
									// any other action this listener just plays the sound.
									if (btn.BUTTON_ACTION == "CloseWindow")
									{
										destroy();
									}
				});
			}
		}

		private void setBackButtonPosition()
		{
			var backButtonBg = getChildByName<SpriteObject>("back_btn");
			if (backButtonBg != null)
			{
				backButtonBg.gameObject.transform.SetLocalX(
				    CameraUtils.getMinX() + backButtonBg.getSize().x / 2.0f);
			}
		}

		private void setLogoPosition()
		{
			var logo = getChildByName<SpriteObject>("Logo");
			if (logo != null)
			{
				float aspectRatio = (float)Screen.width / (float)Screen.height;
				// The logo is hidden at 4:3 or narrower: 1024x768 (1.33) hides it, while 1280x720
				// (1.78) shows it at the left edge.
				if (aspectRatio <= 4.0f / 3.0f)
				{
					logo.setActive(false);
				}
				else
				{
					logo.setActive(true);
					logo.gameObject.transform.SetLocalX(
					    CameraUtils.getMinX() + logo.getSize().x / 2.0f);
				}
			}
		}

		private void setPlayButtonPosition()
		{
			var playButtonBg = getChildByName<SpriteObject>("ButtonBackground2");
			if (playButtonBg != null)
			{
				playButtonBg.gameObject.transform.SetLocalX(
				    CameraUtils.getMaxX() - playButtonBg.getSize().x / 2.0f);
			}
		}
		
		/// <summary>
		/// Sets the action of the first child button whose GameObject name matches; when nothing
		/// matches, nothing changes.
		/// </summary>
		public void setButtonAction(string buttonName, string buttonAction)
		{
			var buttons = GetComponentsInChildren<NIButton>();
			foreach (var btn in buttons)
			{
				if (btn.gameObject.name == buttonName)
				{
					btn.BUTTON_ACTION = buttonAction;
					break;
				}
			}
		}
		
		/// <summary>
		/// Collects the enabled buttons and deactivates the GameObjects of disabled ones, so only
		/// enabled buttons stay visible.
		/// </summary>
		public virtual void prepareButtonsToShow()
		{
			buttonsToShow = new List<NIButton>();
			var buttons = GetComponentsInChildren<NIButton>();
			foreach (var button in buttons)
			{
                if (button.isEnabled())
				{
					buttonsToShow.Add(button);
				}
				button.gameObject.SetActive(button.isEnabled());
			}
		}
		
		public override void moveTo(Vector3 pos)
		{
			base.moveTo(pos);
		}
		
		/// <summary>
		/// The base is called with callOnCreate false so onCreated runs once, here, after
		/// unserialization and through the override chain.
		/// </summary>
		protected override void _unSerializeImpl(JsonSerializer serializer, bool callOnCreate) 
		{
			base._unSerializeImpl(serializer, false);
			if (callOnCreate)
			{
				onCreated();
			}
		}
		
		protected void setupTotalCoinsText()
		{
			if (myTotalCoinsText != null)
			{
				// The profile key is the gameplay mode followed by "_TOTAL_COINS".
				int totalCoins = Core.userProfile.getInt(Core.getCurrentGameplayMode() + "_TOTAL_COINS");
				myTotalCoinsText.setTextAsIs(totalCoins.ToString());
			}
		}
		
		protected void setupHorizontalBar(string text = null)
		{
			var message = getChildByName<TextObject>("horizontalBarText");
			if (message != null)
			{
				// With null or invalid text, the label keeps its current text and only the bar
				// sizing runs.
				if (StringUtils.isValidString(text))
				{
					message.setText(text);
				}
				
				if (myHorizontalBar != null)
				{
					// Part 2 is widened when the text is wider than the bar minus 1.8. With a bar
					// of 10 and text of 9.5, part 2 becomes 9.5 - 10 + 2.35 = 1.85, then the bar
					// is shifted left by half its new width.
					if (myHorizontalBar.getWindowWidth() - 1.8f < message.getBounds().size.x)
					{
						myHorizontalBar.setPartWidth(2, message.getBounds().size.x - myHorizontalBar.getWindowWidth() + 2.35f);
						myHorizontalBar.applyModifications();
						myHorizontalBar.gameObject.transform.SetLocalX(-myHorizontalBar.getWindowWidth() / 2.0f);
					}
				}
				
				if (myHorizontalBar != null)
				{
					// Height grows once 1.3 times the text height exceeds 0.5. A text height of 1
					// gives part 2 a height of 0.8, and the text is then moved down by half the
					// bar height.
					if (1.3f * message.getBounds().size.y > 0.5f)
					{
						myHorizontalBar.setPartHeight(2, 1.3f * message.getBounds().size.y - 0.5f);
						myHorizontalBar.applyModifications();
						message.transform.SetLocalY(-myHorizontalBar.getWindowHeight() / 2.0f);
					}
				}
			}
		}
		
		/// <summary>
		/// The base handler is not called here; only the three edge-pinned elements are
		/// repositioned.
		/// </summary>
		protected override void onChangeScreenSize(ChangeScreenSizeEvent evt)
		{
			setLogoPosition();
			setBackButtonPosition();
			setPlayButtonPosition();
		}
	}
}

/*
 * Builds a text tooltip: getContent opens the tooltip window through the window manager and
 * removes its collider, then onSetup fills in the text, grows part 2 of a multiline frame to fit
 * it, shifts the window and text by half the window size, and plays a popup jump.
 */
using UnityEngine;
using ni;
using ni.game.based.text;
using ni.game.based;
using ni.ui;
using ni.tween;
using ni.ui.tooltip;

namespace ui.tooltip
{
	public class TextTooltipRotatable : TooltipBase
	{
		/// <summary>
		/// The text size the frame holds before part 2 must grow; any width or height beyond these
		/// goes into part 2.
		/// </summary>
		public const float myAllowableTextWidth = 2.35f;
		public const float myAllowableTextHeight = 0.62f;
		
		public string myText = string.Empty;
		
		public string myTooltipPath = "Data/Windows/TextTooltipRotatable";
		
		protected TextObject myTextObject;
		protected BaseObject myOwner;
		
		public TextTooltipRotatable()
		{
		}
		
		override protected BaseObject getContent()
		{
			UIWindowBaseObject window = Core.windowManager.openWindow<UIWindowBaseObject>(myTooltipPath, WindowType.Tooltip);
			
			Collider collider = window.gameObject.GetComponent<Collider>();
			
			if (collider != null)
			{
				BaseObject.destroy (collider, 0);
			}
						
			return window;
		}
		
		override protected void onSetup(BaseObject tooltipOwner)
		{
			
			myTextObject = getChildByName<TextObject>("TooltipText");
			
			Multiline multilineTooltip = getTooltipMainWindow();

			myOwner = tooltipOwner;

			// Text set in advance takes priority; only an empty one falls back to the owner's
			// "TooltipText" user data.
			if (string.IsNullOrEmpty(myText))
			{
				myText = tooltipOwner.getUserData("TooltipText");
			}

			if (!string.IsNullOrEmpty(myText) && myTextObject != null)
			{
				myTextObject.setText(myText, string.Empty);
				
				Bounds bounds = myTextObject.getBounds();
				
				// Example: text 3.0 wide with part 2 at 0.5 exceeds 2.85, so part 2 becomes 3.0 -
				// 2.35 = 0.65; parts are only ever enlarged here.
				if (bounds.size.x > myAllowableTextWidth + multilineTooltip.getPartWidth(2))
				{
					multilineTooltip.setPartWidth(2, bounds.size.x - myAllowableTextWidth);
				}
				
				if (bounds.size.y > myAllowableTextHeight + multilineTooltip.getPartHeight(2))
				{
					multilineTooltip.setPartHeight(2, bounds.size.y - myAllowableTextHeight);
				}
				
				// Modifications are applied before getWindowWidth and getWindowHeight are read for
				// the offsets below.
				applyModifications();
				transform.localPosition = new Vector3(transform.localPosition.x + getWindowWidth() / 2, 
				                                      transform.localPosition.y + getWindowHeight() / 2, 
				                                      transform.localPosition.z
				                                      );
				myTextObject.transform.localPosition = new Vector3 (getWindowWidth() / 2, 
				                                                    -getWindowHeight() / 2, 
				                                                    myTextObject.transform.localPosition.z
				                                                    );
			}

			// Runs whether or not any text was set.
			GameObject go = gameObject;
			TweenFactory.standardPopupJump(ref go, getTooltipPosition());
	        
		}
		
	}
	
}

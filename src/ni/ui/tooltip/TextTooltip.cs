/*
 * Text tooltip whose content is a window opened in the Tooltip layer. During setup the text comes
 * from myText or, when that is empty, from the owner's TooltipText user data. The third part of
 * the main window is sized to the text, the text is centered in the window, and the tooltip jumps
 * to the spot given by getTooltipPosition.
 */
using ni.game.based;
using ni.game.based.text;
using UnityEngine;


namespace ni.ui.tooltip {

	public class TextTooltip : TooltipBase {

		protected BaseObject myTooltipOwner;
		protected TextObject myTextObject;

		public string myText = string.Empty;

		public TextTooltip() {}

		override protected BaseObject getContent()
		{
			return ni.Core.windowManager.openWindow<UIWindowBaseObject>(
				"Data/Windows/TextTooltip", WindowType.Tooltip
			);
		}

		override protected void onSetup(BaseObject tooltipOwner) {

			this.myTextObject = this.getTooltipMainWindow().getChildByName<TextObject>("TooltipText");
			this.myTooltipOwner = tooltipOwner;

			if(string.IsNullOrEmpty(this.myText)) {
				this.myText = tooltipOwner.getUserData("TooltipText");
			}

			if(!string.IsNullOrEmpty(this.myText) && this.myTextObject != null) {
				this.myTextObject.setText(this.myText);
				this.resizeTooltip();
				this.myTextObject.transform.localPosition = new UnityEngine.Vector3(
					this.getWindowWidth() / 2.0f,
					-this.getWindowHeight() / 2.0f,
					this.myTextObject.transform.localPosition.z
				);
				gameObject.transform.localPosition = new UnityEngine.Vector3(0, 0, -0.21f);
			}

			UnityEngine.GameObject obj1 = gameObject;
			ni.tween.TweenFactory.standardPopupJump(ref obj1, this.getTooltipPosition());
		}

		virtual protected void resizeTooltip() {
			if(!string.IsNullOrEmpty(this.myText) && this.myTextObject != null) {
				Bounds textBounds = this.myTextObject.getBounds();
				// Width gets a 20% margin: text 2.0 wide makes the part 2.4.
				this.getTooltipMainWindow().setPartWidth(2, textBounds.size.x * 1.2f);
				this.getTooltipMainWindow().setPartHeight(2, textBounds.size.y);
				this.applyModifications();
			}
		}

		/// <summary>
		/// With window width 3, owner renderer width 1 and zero offset, x is -1.5 - 0.5 = -2.0; the
		/// owner needs a Renderer component.
		/// </summary>
		override protected UnityEngine.Vector3 getTooltipPosition() {
			if(this.myTooltipOwner != null) {
				return new UnityEngine.Vector3 (
					-this.getWindowWidth() / 2.0f - this.myTooltipOwner.GetComponent<Renderer>().bounds.size.x / 2.0f + myPositionOffset.x,
					this.getWindowHeight() + 0.0f + 0.1f + this.myPositionOffset.y,
					base.transform.localPosition.z - 1.0f
				);
			}
			return base.getTooltipPosition();
		}

	}
}

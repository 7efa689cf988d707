/*
 * Base for tooltips: setup asks the subclass for a content object, finds its Multiline child named
 * TooltipMainWindow, adds the content as a child, then calls onSetup. All window geometry getters
 * and setters forward to that Multiline, returning 0 or doing nothing when it was not found.
 * Subclasses must override getContent, since the base version throws.
 */
using ni.game.based;
using UnityEngine;


namespace ni.ui.tooltip {

	public class TooltipBase : BaseObject, IWindowControl {

		private Multiline myTooltipMainWindow;
		private BaseObject myContent;

		/// <summary>
		/// Returned by getTooltipPosition as the default; subclasses add it to their own computed
		/// position.
		/// </summary>
		public Vector3 myPositionOffset = Vector3.zero;

		public TooltipBase() {
		}

		override protected void onApplyModifications() {
			if(this.myTooltipMainWindow != null) {
				this.myTooltipMainWindow.applyModifications();
			}
		}
		override public float getWindowX() {
			if (this.myTooltipMainWindow != null) {
				return this.myTooltipMainWindow.getWindowX();
			}
			return 0.0f;
		}

		override public float getWindowY() {
			if (this.myTooltipMainWindow != null) {
				return this.myTooltipMainWindow.getWindowY();
			}
			return 0.0f;
		}
		override public void setWindowX(float x) {
			if(this.myTooltipMainWindow != null) {
				this.myTooltipMainWindow.setWindowX(x);
			}
		}
		override public void setWindowY(float y) {
			if(this.myTooltipMainWindow != null) {
				this.myTooltipMainWindow.setWindowY(y);
			}
		}
		override public void setWindowWidth(float width) {
			if(this.myTooltipMainWindow != null) {
				this.myTooltipMainWindow.setWindowWidth(width);
			}
		}
		override public void setWindowHeight(float height) { 
			if(this.myTooltipMainWindow != null) {
				this.myTooltipMainWindow.setWindowHeight(height);
			}
		}
		override public float getWindowWidth() {
			if(this.myTooltipMainWindow != null) {
				return this.myTooltipMainWindow.getWindowWidth();
			}
			return 0;
		}
		override public float getWindowHeight() { 
			if(this.myTooltipMainWindow != null) {
				return this.myTooltipMainWindow.getWindowHeight();
			}
			return 0;
		}

		virtual protected BaseObject getContent()
		{
			throw new System.NotImplementedException("Please, override method and provide created object for tooltip content");
		}

		virtual protected void onSetup(BaseObject tooltipOwner)
		{
		}

		virtual protected UnityEngine.Vector3 getTooltipPosition() {
			return this.myPositionOffset;
		}

		protected Multiline getTooltipMainWindow() {
			return this.myTooltipMainWindow;
		}

		public void setup(BaseObject tooltipOwner) {

			BaseObject content = this.getContent();
			// Looked up before onSetup so subclasses can use getTooltipMainWindow there; a missing
			// child only logs an error and stays null.
			this.myTooltipMainWindow = content.getChildByName<Multiline>("TooltipMainWindow");
			if(this.myTooltipMainWindow == null) {
				UnityEngine.Debug.LogError("TooltipMainWindow was not found for tooltip object");
			}

			this.addChild(content);
			this.onSetup(tooltipOwner);
		}
	}
}

/*
 * Text tooltip using the bottom layout: the width stays as loaded, the third part's height is
 * fitted to the text, and the position offset is lowered by the same amount the part grew.
 */
using ni.game.based;
using ni.game.based.text;
using UnityEngine;


namespace ni.ui.tooltip {

	public class FixedWidthTextTooltipBottom : FixedSizeTextTooltip {

		public FixedWidthTextTooltipBottom()
		{
		}
		override protected BaseObject getContent()
		{
			string path = "Data/Windows/TextTooltipFixedSizeBottom";
			UIWindowBaseObject window = ni.Core.windowManager.createAsControl<UIWindowBaseObject>(path);
			window.loadFromFile(path);
			return window;
		}

		override protected void resizeTooltip() {

			if(!string.IsNullOrEmpty(this.myText) && this.myTextObject != null) {
				Bounds textBounds = this.myTextObject.getBounds();
				// Text 1.2 high in a part 0.8 high gives 0.4, so myPositionOffset.y drops by 0.4.
				float heightDiff = textBounds.size.y - this.getTooltipMainWindow().getPartHeight(2);
				this.getTooltipMainWindow().setPartHeight(2, textBounds.size.y);
				this.applyModifications();
				this.myPositionOffset = this.myPositionOffset.SetY(this.myPositionOffset.y - heightDiff);
			}
		}
	}
}

/*
 * Text tooltip built from a fixed-size layout that is created directly rather than opened in a
 * window layer; the wrap width comes from the layout's third part and the tooltip is never resized
 * to its text.
 */
using ni.game.based;
using ni.game.based.text;
using UnityEngine;


namespace ni.ui.tooltip {

	public class FixedSizeTextTooltip : TextTooltip {

		public FixedSizeTextTooltip()
		{
		}

		override protected void onSetup(BaseObject tooltipOwner) {
			// A part width of 2.5 gives 250; the cast truncates.
			getTooltipMainWindow().getChildByName<TextObject>("TooltipText").myFitToWidth = (int)(getTooltipMainWindow().myWidths[2] * 100);
			base.onSetup (tooltipOwner);
		}

		override protected BaseObject getContent()
		{
			string path = "Data/Windows/TextTooltipFixedSize";
			UIWindowBaseObject window = ni.Core.windowManager.createAsControl<UIWindowBaseObject>(path);
			window.loadFromFile(path);
			return window;
		}
		override protected void resizeTooltip() {
		}
	}

}

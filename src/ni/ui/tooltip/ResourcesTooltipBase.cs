/*
 * Builds a tooltip that lists resources as an icon and amount per line, read from a
 * "name=value;name=value" string. The string comes from myResourcesText, or from the owner's
 * "TooltipText" user data when that is empty. onSetup sizes the parts of the main multiline window
 * from the entry count and the label width, then applies those changes. It then centres the label
 * and stacks one ResourceLine widget per valid entry below parts 0 to 3. Finally it plays a popup
 * jump towards getTooltipPosition.
 */
using ni;
using ni.game.based;
using ni.game.based.text;
using ni.tween;
using UnityEngine;
namespace ni.ui.tooltip
{
	public class ResourcesTooltipBase : TooltipBase
	{		
		public string            myResourcesText             = string.Empty;
		public string   		 myLabelText				 = string.Empty;

		protected bool           myCheckResources            = true;
		private   const float    RESOURCE_LINE_HEIGHT        = 0.32f;

		protected override BaseObject getContent()
		{
			string assetId = "Data/Windows/ResourcesTooltip";
			UIWindowBaseObject content = Core.windowManager.createAsControl<UIWindowBaseObject>(assetId);
			content.loadFromFile(assetId);
			return content;
		}

		private UIWindowBaseObject getResourceLineContent()
		{
			string assetId = "Data/Windows/ResourceLine";
			UIWindowBaseObject content = Core.windowManager.createAsControl<UIWindowBaseObject>(assetId);
			content.loadFromFile(assetId);
			return content;
		}

		protected override void onSetup(BaseObject tooltipOwner)
		{
			Multiline mainWindow = this.getTooltipMainWindow();
			string resources = this.myResourcesText;
			if (string.IsNullOrEmpty(resources))
				resources = tooltipOwner.getUserData("TooltipText");
			if (!string.IsNullOrEmpty(resources))
			{
				string[] resourcesAndCounts = resources.Split(';');
				// Part 4 is given room for one line fewer than the number of entries:
				// "wood=5;stone=3" splits into 2 entries, so the height becomes 0.32 * 1 = 0.32.
				mainWindow.setPartHeight(4, RESOURCE_LINE_HEIGHT * (resourcesAndCounts.Length - 1));

				TextObject labelTextObject = mainWindow.getChildByName<TextObject>("label");
				if (labelTextObject != null)
				{
					if (!string.IsNullOrEmpty(this.myLabelText))
						labelTextObject.setText(this.myLabelText, string.Empty);

					Bounds bounds = labelTextObject.getBounds();
					// Widens part 3 so parts 2 to 4 span 1.2 times the label width; e.g. label 2.0
					// wide with parts 2/3/4 of 0.2/1.0/0.2 gives 2.4 > 1.4, so part 3 becomes 2.4
					// - 0.2 - 0.2 = 2.0.
					if (bounds.size.x*1.2f > mainWindow.getPartWidth(2) + mainWindow.getPartWidth(3) + mainWindow.getPartWidth(4))
						mainWindow.setPartWidth(3, bounds.size.x*1.2f - mainWindow.getPartWidth(2) - mainWindow.getPartWidth(4));
					mainWindow.setPartHeight(2, bounds.size.y);
				}

				if (mainWindow.getMinWidth() > this.getWindowWidth())
					mainWindow.setPartWidth(3, mainWindow.getPartWidth(3) + mainWindow.getMinWidth() - this.getWindowWidth());

				// The label is centred using the window width read after the part changes are
				// applied here.
				this.applyModifications();

				if (labelTextObject != null)
					labelTextObject.gameObject.transform.SetLocalX(mainWindow.getWindowWidth() / 2f);

				float posY = 0.16f;
				foreach (string resourceData in resourcesAndCounts)
				{
					// Entries that do not split into exactly two non-empty parts are skipped, such
					// as "wood", "wood=" or an empty entry after a trailing ';'.
					string[] resourceAndValue = resourceData.Split('=');
					if ((resourceAndValue.Length == 2) && !string.IsNullOrEmpty(resourceAndValue[0]) && !string.IsNullOrEmpty(resourceAndValue[1]))
					{
						string resourceName = resourceAndValue[0];
						string resourceValue = resourceAndValue[1];
						UIWindowBaseObject widgetResourceLine = this.getResourceLineContent();
						widgetResourceLine.setTextAsIs("res_value", resourceValue);
						// The amount turns red when the resource check fails (only when
						// myCheckResources is set) or when the value text contains a minus sign.
						if ((this.myCheckResources && !helpers.CityBuilderHelper.checkResource(resourceName, resourceValue)) || resourceValue.Contains("-"))
						{
							TextObject textObjectResValue = widgetResourceLine.getChildByName<TextObject>("res_value");
							if (textObjectResValue != null)
								textObjectResValue.setTextColor(Color.red);
						}
						SpriteObject spriteObjectResIcon = widgetResourceLine.getChildByName<SpriteObject>("res_icon");
						if (spriteObjectResIcon != null)
							spriteObjectResIcon.setSprite("Textures/ui/icons/"+resourceName+"_icon32");

						mainWindow.addChild(widgetResourceLine);
						// X is the centre of part 3. Y lies below parts 0 to 3 by posY, which
						// starts at 0.16 and grows by each added line's height, so lines stack
						// downwards.
						widgetResourceLine.transform.localPosition = new Vector3(this.getWindowX() + mainWindow.getPartWidth(0) + mainWindow.getPartWidth(1) + mainWindow.getPartWidth(2) + mainWindow.getPartWidth(3)/2f,
						                                                         this.getWindowY() - mainWindow.getPartHeight(0) - mainWindow.getPartHeight(1) - mainWindow.getPartHeight(2) - mainWindow.getPartHeight(3) - posY,
						                                                         widgetResourceLine.transform.localPosition.z);
						posY += widgetResourceLine.getWindowSize().y;
					}
				}
			}
			GameObject tooltipObject = this.gameObject;
			// The popup jump runs even when there were no resource entries.
			TweenFactory.standardPopupJump(ref tooltipObject, this.getTooltipPosition(), null);
		}

		protected override Vector3 getTooltipPosition()
		{
			// Shifts the tooltip left by the window width minus part 5's width, raises it 0.1
			// above its height, then adds myPositionOffset.
			return new Vector3(-(this.getWindowWidth() - this.getTooltipMainWindow().getPartWidth(5)),
			                    this.getWindowHeight() + 0.1f,
			                    this.transform.localPosition.z) + this.myPositionOffset;
		}

	}
}

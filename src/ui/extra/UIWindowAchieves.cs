/*
 * Scrollable list of achievements built when the window is created. Each grid row is filled from
 * the achievement manager: a name and description key, a logo that is faded when not completed,
 * and a check-mark sprite for the state. The window uses its own border.
 */
using ni;
using ni.events;
using ni.game.based;
using ni.game.based.text;
using ni.game.based.ui;
using ni.tween;
using ni.ui;
using UnityEngine;

namespace ui.extra
{
	public class UIWindowAchieves : UIWindowObject 
	{
		private NISlideArea mySlider;

		protected override void onCreated()
		{
			base.onCreated();
			mySlider = getChildByName<NISlideArea>("NISlideArea");
			// setup depends on mySlider, which is looked up just before it.
			setup();
		}

		private void setup()
		{
			IGridLayout grid = mySlider.getContentContainer();
			grid.setGridItemTemplate("Data/Windows/AchievesBoxItem");
			grid.setParameters(1, 0, 0.1f, 0.1f);
            grid.setup((uint)ni.game.achievements.AchieveManager.getAchievesCount(), delegate(int id, ni.ui.IWindowControl item)
		    {
					// Grid ids start at 0 while achievement ids start at 1, so row 0 shows
					// "achieve1".
					ni.game.achievements.Achieve achieve = ni.game.achievements.AchieveManager.getAchieve("achieve"+(id+1));
					ni.game.based.BaseObject windowItem = item.getBaseObject();

					windowItem.setText("achieveName", achieve.getNameKey(), string.Empty);
					windowItem.setText("achieveDesc", achieve.getDescriptionKey(), string.Empty);
					
					
					ni.game.based.SpriteObject sprite = windowItem.getChildByName<ni.game.based.SpriteObject>("achieveLogo");
					if (sprite != null)
                    {
                        sprite.setSprite(achieve.getIcon());
                        // Achievements that are not completed keep their logo at 0.7 opacity.
                        sprite.setAlpha(achieve.getCompleted() ? 1f : 0.7f);
                    }

                    ni.game.based.SpriteObject sprite2 = windowItem.getChildByName<ni.game.based.SpriteObject>("achieveState");
                    if (sprite2 != null)
                    {
                        sprite2.setSprite(achieve.getCompleted() ? "Textures/achieves/check_mark_1" : "Textures/achieves/check_mark_0");
                    }
			});
		}

		protected override void setupBorder()
		{
			// Replaces the default border with a named control and loads the "border1" style into
			// it.
			myBorder = Core.windowManager.createAsControl<UIBorder>("achievesWindowBorder");
			addChild(myBorder);
			myBorder.loadBorder("border1");
		}

	}
}

/*
 * Credits window that auto-scrolls through numbered localized lines. The line count is found by
 * probing locale keys before the grid is built. A repeating linear tween then moves the slide
 * area's content position from 0 to 1, and that tween is destroyed with the window.
 */
using ni;
using ni.events;
using ni.game.based;
using ni.game.based.text;
using ni.game.based.ui;
using ni.tween;
using ease = ni.tween.ease;
using ni.ui;
using UnityEngine;

namespace ui.extra
{
	public class UIWindowAuthors : UIWindowObject 
	{
        private NISlideArea mySlider;
        private uint        myItemsCount;

		protected override void onCreated()
		{
			base.onCreated();
			mySlider = getChildByName<NISlideArea>("NISlideArea");
			myItemsCount = getItemsCount();
			setup();
		}

		private uint getItemsCount()
		{
			uint count = 0u;
			while (true)
			{
				// A key whose lookup returns the key text unchanged is treated as missing. With
				// CREDITS_1 to CREDITS_3 defined, the loop stops at 4 and returns 3.
				if (Core.locale.get("%CREDITS_" + (count + 1u) + "%") == "%CREDITS_" + (count + 1u) + "%")
					break;
				count++;
			}
			return count;
		}

		private void setup()
		{
			IGridLayout grid = mySlider.getContentContainer();
			grid.setGridItemTemplate("Data/Windows/AuthorsBoxLine");
			grid.setParameters (1u, 0u, 0.1f, 0.1f);
            grid.setup(myItemsCount, delegate(int id, ni.ui.IWindowControl item)
			{
				// Grid ids are 0-based, so row 0 shows "%CREDITS_1%".
				item.getBaseObject().setText("lineText", "%CREDITS_" + (id + 1) + "%", string.Empty);
			});

			// The scroll takes 1.2 s per line, so 10 lines take 12 s per pass. It repeats, and the
			// callback skips updates once the slider is gone.
			ITween tween = new TweenChain(new Tween((float)this.myItemsCount * 1.2f, 0f, 1f, ease.EaseLinear.easeNone, delegate(object value)
			{
				if (mySlider != null && mySlider.isAlive())
					mySlider.setContentPosition((float)value);
			}, false)).repeatable(true);
			TweenEngine.addTween(tween);
			addDestroyHandler(new HookHandler(delegate
			{
				tween.destroy();
			}));
		}

		protected override void setupBorder()
		{
			myBorder = Core.windowManager.createAsControl<UIBorder>("authorsWindowBorder");
			addChild(myBorder);
			myBorder.loadBorder("border1");
		}

	}
}

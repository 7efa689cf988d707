/*
 * Shows a nine-piece pyramid that the player builds by spending coins. Built flags and coin totals
 * live in the user profile under keys prefixed by the current gameplay mode. onCreated binds each
 * item button to build, sets each item's sprites from its saved flag and counts built items. build
 * re-checks coins and saves the purchase. It then plays the compass and blinking effects and calls
 * updateButtons, updateProgressBar and updateBarText, which redraw from myBuiltCounter and the
 * profile.
 */
using UnityEngine;
using ni;
using ni.tween;
using ni.game.based;
using ni.ui;
using ni.events;
using ni.game;
using ni.game.based.ui;
using ni.@async;
using ni.game.logic;
using ni.game.based.text;
using ni.utils.math;
using ni.utils.str;
using ni.tween.ease;
using helpers;

namespace ui
{
	public class UIWindowPyramid : UIWindowObject
	{
		private const int NUMBER_OF_ITEMS = 9;
		
		/// <summary>
		/// Count of built items. onCreated seeds it from the profile, build adds one per purchase,
		/// and it drives the progress bar and bar text.
		/// </summary>
		private int myBuiltCounter = 0;
		/// <summary>
		/// Created on the first purchase, then reused and rewound for later ones.
		/// </summary>
		private ITween myCompassTween;
		
		private NIButton[] myBuildButtons = new NIButton[NUMBER_OF_ITEMS];

		public UIWindowPyramid()
		{
		}
		
		override protected void onCreated()
		{
			base.onCreated();
			
			for (int i = 0; i < NUMBER_OF_ITEMS; i++)
			{
				myBuildButtons[i] = getChildByName<NIButton>("itm_" + i + "_btn");
				if (myBuildButtons[i] != null)
				{
					myBuildButtons[i].setTextAsIs("cost_txt", getItemCost(i).ToString());
					
					// The handler finds the clicked button's index by reference, so one delegate
					// shape serves all nine buttons.
					myBuildButtons[i].addListener(delegate(NIButtonBase btn)
					{
						for (int x = 0; x < NUMBER_OF_ITEMS; x++)
						{
							if (myBuildButtons[x] == btn)
							{
								build(x);
								break;
							}
						}
					});
				}
				
				// A built item hides its "_0" marker. An unbuilt item hides its "_1" sprite, which
				// build shows later.
				if(Core.userProfile.getBool(Core.getCurrentGameplayMode() + "_PYRAMID_BUILT_" + i))
				{
					myBuiltCounter++;
					
					SpriteObject exclamatory = getChildByName<SpriteObject>("itm_" + i + "_0");
					if(exclamatory != null)
					{
						exclamatory.setActive(false);
					}
				}
				else
				{
					SpriteObject build = getChildByName<SpriteObject>("itm_" + i + "_1");
					if (build != null)
					{
						build.setActive(false);
					}
				}
			}
			
			updateButtons();
			
			updateProgressBar();
			updateBarText();
		}
		private void updateProgressBar()
		{
			TextObject text = getChildByName<TextObject>("digit_build_text");
			if (text != null)
			{
				text.setTextAsIs(myBuiltCounter + "/" + NUMBER_OF_ITEMS);
			}
			
			NIProgressbar bar = getChildByName<NIProgressbar>("pyramidProgressbar");
			if (bar != null)
			{
				// The 100f makes this floating-point division: 3 built gives 300 / 9 = 33.3.
				bar.setValue(100f*myBuiltCounter/NUMBER_OF_ITEMS);
			}
		}
		private void updateBarText()
		{
			string stringBuilt = Core.locale.get("%BUILT_PYRAMID_ITEMS%");
			// Each replaceFirst fills the next "{}" in order, so a text like "{} of {}" becomes "3
			// of 9".
			stringBuilt = StringUtils.replaceFirst(stringBuilt, "{}", myBuiltCounter.ToString());
			stringBuilt = StringUtils.replaceFirst(stringBuilt, "{}", NUMBER_OF_ITEMS.ToString());
			setupHorizontalBar(stringBuilt);
		}
		
		private void updateButtons()
		{
			for (int i = 0; i < NUMBER_OF_ITEMS; i++)
			{
				if (myBuildButtons[i] != null)
				{
					// A built item loses its button. An unbuilt one is disabled with a
					// not-enough-coins tooltip when coins are below its cost, and otherwise
					// carries its own item tooltip.
					if(!Core.userProfile.getBool(Core.getCurrentGameplayMode() + "_PYRAMID_BUILT_" + i))
					{
						int coins = Core.userProfile.getInt(Core.getCurrentGameplayMode() + "_TOTAL_COINS");

						if(coins < getItemCost(i))
						{
							myBuildButtons[i].setEnabled(false);
							myBuildButtons[i].setUserData("TooltipClass", "ni.ui.tooltip.FixedSizeTextTooltip");
							myBuildButtons[i].setUserData("TooltipText", "%NOT_ENOUGH_COINS%");
						}
						else
						{
							myBuildButtons[i].setUserData("TooltipClass", "ni.ui.tooltip.FixedSizeTextTooltip");
							myBuildButtons[i].setUserData("TooltipText", "%PYRAMID_ITEM" + i + "%");
						}
					}
					else
					{
						myBuildButtons[i].setActive(false);
					}
				}
			}
		}
		
		private void build(int itemNum)
		{
			string prefix = Core.getCurrentGameplayMode();
			int coins = Core.userProfile.getInt(prefix + "_TOTAL_COINS");
			// Coins are checked again at click time. A failed check changes nothing.
			if(coins >= getItemCost(itemNum))
			{
				coins -= getItemCost(itemNum);
				Core.userProfile.setInt(prefix + "_TOTAL_COINS", coins);
				Core.userProfile.setBool(prefix + "_PYRAMID_BUILT_" + itemNum, true);
				Core.userProfile.save();
				
				myBuiltCounter++;
				
				SpriteObject compass = getChildByName<SpriteObject>("compass");
				if(compass != null)
				{
					if (myCompassTween == null)
					{
						GameObject go = compass.gameObject;
						myCompassTween = CityBuilderTweenEffects.compassJumpEffect(ref go);
					}
					// Rewinding restarts the reused tween from its beginning before it is queued
					// again.
					myCompassTween.rewind();
					TweenEngine.addTween(myCompassTween);
				}
				
				SpriteObject build = getChildByName<SpriteObject>("itm_" + itemNum + "_1");
				if (build != null)
				{
					build.setActive(true);
					
					// The new sprite blinks and ignores hover until the job queued with delay 3000
					// destroys the tween and restores full alpha and hover.
					build.setHoverable(false);
					DisplayObject build_blinking = build;
					ITween blinkingTween = TweenEngine.addTween(CityBuilderTweenEffects.blinkingEffect(ref build_blinking, 0.5f));
					Core.jobProcessor.queueJob(3000, delegate()
					{
						blinkingTween.destroy();
						build.setAlpha(1f);
						build.setHoverable(true);
					}, "cancelBlinkingJob", false);
				}
				
				SpriteObject notBuiltMarker = getChildByName<SpriteObject>("itm_" + itemNum + "_0");
				if(notBuiltMarker != null)
				{
					notBuiltMarker.setActive(false);
				}
				
				// Every button is redrawn because one purchase lowers the coins and can leave
				// other items unaffordable.
				setupTotalCoinsText();
				
				updateButtons();
				
				updateProgressBar();
				updateBarText();
			}
		}
		
		private int getItemCost(int itemNum)
		{
			// Indices outside 0 to 8 cost 0.
			switch(itemNum)
			{
			case 0:
				return EgyptSourcesConstants.PyramidItemCost_0;
			case 1:
				return EgyptSourcesConstants.PyramidItemCost_1;
			case 2:
				return EgyptSourcesConstants.PyramidItemCost_2;
			case 3:
				return EgyptSourcesConstants.PyramidItemCost_3;
			case 4:
				return EgyptSourcesConstants.PyramidItemCost_4;
			case 5:
				return EgyptSourcesConstants.PyramidItemCost_5;
			case 6:
				return EgyptSourcesConstants.PyramidItemCost_6;
			case 7:
				return EgyptSourcesConstants.PyramidItemCost_7;
			case 8:
				return EgyptSourcesConstants.PyramidItemCost_8;
			default:
				return 0;
			}
		}
		
		override protected void setupBorder()
		{
			myBorder = Core.windowManager.createAsControl<UIBorder>("pyramidWindowBorder");
			this.addChild(myBorder);
			myBorder.loadBorder("border1");
		}
	}
}

/*
 * Shows nine science items across three tabs of three, and lets the player spend coins to explore
 * each one. Tab buttons pick a page, and explore buttons map to item page*3 + position. A purchase
 * deducts coins, sets the mode-prefixed explored flag in the profile, bumps a logic variable and
 * animates the coin text and compass; setPage then redraws sprites, texts and buttons. While the
 * window is open it also listens for completed achievements, showing a fog screen for a timed
 * period and saving the achievement. Destroy handlers stop the listening and remove the fog screen
 * and its pending job.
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
using ni.tween.ease;
using ni.game.tutorial;
using ni.utils.debug;
using ni.resources;
using helpers;

namespace ui
{
	public class UIWindowScienceObject : UIWindowObject
	{
		private const int NUMBER_OF_TABS = 3; // Number of science pages
		private const int ITEMS_ON_PAGE = 3; // Number of science items on each page
		
		private int myPageNumber = 0;
		private ITween myCompassTween;
		private ITween myCoinsTween;
		
		private NIButton[] myTabButtons = new NIButton[NUMBER_OF_TABS];
		
		private NIButton[] myExploreButtons = new NIButton[ITEMS_ON_PAGE];
		
		private FogScreen myFogScreen = null;
		private FunctionJob myFogScreenDestroyJob = null;
		
		public UIWindowScienceObject()
		{
		}
		
		override protected void onCreated()
		{
			base.onCreated();
			
			// Achievement listening lasts only as long as this window; the destroy handler below
			// stops it.
			ni.game.achievements.AchieveManager.startListen();
			
			addDestroyHandler(delegate()
			{
				ni.game.achievements.AchieveManager.stopListen();
			});
			
			// "achieveCompleted" event
			listenEvents<TriggerCompletedEvent>(delegate(TriggerCompletedEvent action)
			{
				if (action.TRIGGER_ACTION == "achieveCompleted")
				{
					// Cancelling the pending job restarts the timer, so several achievements in a
					// row keep one fog screen until 500 plus TimeToShowAchieveFoundPopup after the
					// last.
					if(myFogScreenDestroyJob != null)
					{
						Core.jobProcessor.cancelJob(myFogScreenDestroyJob);
					}
					myFogScreenDestroyJob = Core.jobProcessor.queueJob(500 + EgyptSourcesConstants.TimeToShowAchieveFoundPopup, delegate()
					{
						if(myFogScreen != null)
						{
							myFogScreen.destroy();
						}
					}, "FogScreenDestroyJob", false);
					
					// Only one fog screen is opened; later achievements reuse it while the field
					// holds it.
					if(myFogScreen == null)
					{
						myFogScreen = Core.windowManager.openWindow<FogScreen>("Data/Windows/FogScreen", WindowType.SystemTop);
					}
					
					string achieveName = action.myParameter.ToString();
					
					ni.game.achievements.AchieveManager.setAchieveCompleted(achieveName, true);
					
					// The save runs with listening stopped, then listening resumes for later
					// achievements.
					ni.game.achievements.AchieveManager.stopListen();
					ni.game.achievements.AchieveManager.save();
					ni.game.achievements.AchieveManager.startListen();
				}
			});
			
			addDestroyHandler(delegate()
			{
				if(myFogScreenDestroyJob != null)
				{
					Core.jobProcessor.cancelJob(myFogScreenDestroyJob);
				}
				if(myFogScreen != null)
				{
					myFogScreen.destroy();
				}
			});
			
			for (int i = 0; i < NUMBER_OF_TABS; i++)
			{
				NIButton myButton = getChildByName<NIButton>("tab_button" + i);
				if(myButton != null)
				{
					myTabButtons[i] = myButton;
					
					myButton.addListener(delegate(NIButtonBase btn){
						for (int x = 0; x < NUMBER_OF_TABS; x++)
						{
							if(myTabButtons[x] == btn)
							{
								setPage(x);
								break;
							}
						}
					});
				}
			}
			
			for (int i = 0; i < ITEMS_ON_PAGE; i++)
			{
				NIButton myExploreButton = getChildByName<NIButton>("explore_button" + i);
				if(myExploreButton != null)
				{
					myExploreButtons[i] = myExploreButton;
					
					myExploreButton.addListener(delegate(NIButtonBase btn){
						// Stays 0 if no button matches, which selects the first item on the page.
						int itemPosition = 0;
						
						for (int x = 0; x < ITEMS_ON_PAGE; x++)
						{
							if(myExploreButtons[x] == btn)
							{
								itemPosition = x;
								break;
							}
						}
						
						// Example: page 2 with the second button (position 1) gives item 2*3 + 1 =
						// 7.
						int itemNum = myPageNumber*ITEMS_ON_PAGE + itemPosition;
						
						string prefix = Core.getCurrentGameplayMode();
						int coins = Core.userProfile.getInt(prefix + "_TOTAL_COINS");
						if(coins >= getItemCost(itemNum))
						{
							if(myTotalCoinsText != null)
							{
								// The first coin tween registers one destroy handler. That handler
								// reads the field when the window closes, so it destroys whichever
								// tween is current then. Later purchases destroy the previous
								// tween before replacing it, so only one tween writes the coin
								// text.
								if(myCoinsTween == null)
								{
									addDestroyHandler(delegate()
									{
										myCoinsTween.destroy();
									});
								}
								else
								{
									myCoinsTween.destroy();
								}
								// Counts the shown total from the old value down to the new one
								// over a duration of 1, writing each step as an integer.
								myCoinsTween = new Tween(
									1f,
									coins,
									coins - getItemCost(itemNum),
									EaseLinear.easeNone,
									delegate(object value)
									{
										myTotalCoinsText.setTextAsIs(TypeConvert.asInt(value).ToString());
									}
								);
								TweenEngine.addTween(myCoinsTween);
							}
							
							coins -= getItemCost(itemNum);
							Core.userProfile.setInt(prefix + "_TOTAL_COINS", coins);
							Core.userProfile.setBool(prefix + "_SCIENCE_EXPLORED_" + itemNum, true);
							Core.userProfile.save();
							
							// Each exploration adds 1 to that item's global science counter in the
							// logic manager.
							Core.logicManager.getVariable("global.science" + itemNum + ".explore.counter").inc(1);
							
							Core.audioManager.playSound("Menu click", false, 8);
							
							SpriteObject compass = getChildByName<SpriteObject>("compass");
							if(compass != null)
							{
								if (myCompassTween == null)
								{
									GameObject go = compass.gameObject;
									myCompassTween = CityBuilderTweenEffects.compassJumpEffect(ref go);
								}
								myCompassTween.rewind();
								TweenEngine.addTween(myCompassTween);
							}
						}
						
						// This runs even when coins were short, so the page is redrawn with
						// current explored and affordability states.
						setPage(myPageNumber);
					});
				}
			}
			
			if(myTotalCoinsText != null)
			{
				string prefix = Core.getCurrentGameplayMode();
				int coins = Core.userProfile.getInt(prefix + "_TOTAL_COINS");
				myTotalCoinsText.setTextAsIs(coins.ToString());
			}
			
			setPage(0);
		}
		
		override protected void setupBorder()
		{
			myBorder = Core.windowManager.createAsControl<UIBorder>("scienceBorder");
			this.addChild(myBorder);
			myBorder.loadBorder("border1");
		}
		
		/// <summary>
		/// Marks the chosen tab and redraws its three items. The explore handler calls it after
		/// every click, so it is also the refresh path.
		/// </summary>
		public void setPage(int pageNumber)
		{
			myPageNumber = pageNumber;
			
			for (int i = 0; i < NUMBER_OF_TABS; i++)
			{
				// The chosen tab hides its button and shows its back tab at local z -0.21. Every
				// other tab shows its button and hides its back tab.
				if (i == pageNumber)
				{
					NIButton button = myTabButtons[i];
					if(button != null)
					{
						button.setActive(false);
					}
					SpriteObject tab = getChildByName<SpriteObject>("back_tab" + i);
					if (tab != null)
					{
						tab.gameObject.transform.SetLocalZ(-0.21f);
						tab.setActive(true);
					}
				}
				else
				{
					NIButton button = myTabButtons[i];
					if(button != null)
					{
						button.setActive(true);
					}
					SpriteObject tab = getChildByName<SpriteObject>("back_tab" + i);
					if (tab != null)
					{
						tab.setActive(false);
					}
				}
			}
			
			string prefix = Core.getCurrentGameplayMode();
			// The coin total is read once here and compared with each item's cost below.
			int coins = Core.userProfile.getInt(prefix + "_TOTAL_COINS");
			
			for (int i = 0; i < ITEMS_ON_PAGE; i++)
			{
				int itemNum = pageNumber*ITEMS_ON_PAGE + i;
				
				setText("item_name" + i, "%SCIENCE_ITEM" + itemNum + "%");
				
				bool isExplored = CityBuilderHelper.isScienceItemExplored(itemNum);
				
				// The sprite name ends in 1 for an explored item and 0 otherwise. For example,
				// unexplored item 4 loads science_item4_0.
				Resource<Sprite> newSprite = Core.resourceManager.getResource<Sprite>("Textures/ui/science/science_item" + itemNum + "_" + (isExplored ? "1" : "0"));
				Guard.NullArgument(newSprite, "Can't find sprite \"Textures/ui/science/science_item" + itemNum + "_" + isExplored + "\"");
				SpriteObject image = getChildByName<SpriteObject>("item_image" + i);
				SpriteRenderer sr = image.GetComponent<SpriteRenderer>();
				sr.sprite = newSprite.resObject;
				
				setTextAsIs("item_cost" + i, getItemCost(itemNum).ToString());
				
				setText("item_desc" + i, "%SCIENCE_ITEM_DESC" + itemNum + "%");
				
				NIButton button = getChildByName<NIButton>("explore_button" + i);
				if(button != null)
				{
					// An explored item swaps its button for the explored text. An unexplored one
					// shows the button, enabled with empty tooltip data when affordable and
					// disabled with a not-enough-coins tooltip otherwise.
					if(isExplored)
					{
						button.setActive(false);
						
						TextObject textObject = getChildByName<TextObject>("explored_text" + i);
						if (textObject != null)
						{
							textObject.setActive(true);
						}
					}
					else
					{
						button.setActive(true);
						
						TextObject textObject = getChildByName<TextObject>("explored_text" + i);
						if (textObject != null)
						{
							textObject.setActive(false);
						}
					
						// The same three buttons serve every page, so both branches set enabled
						// state and tooltip data, replacing whatever the previous page left.
						if(coins < getItemCost(itemNum))
						{
							button.setEnabled(false);
							button.setUserData("TooltipClass", "ni.ui.tooltip.TextTooltip");
							button.setUserData("TooltipText", "%NOT_ENOUGH_COINS%");
						}
						else
						{
							button.setEnabled(true);
							button.setUserData("TooltipClass", "");
							button.setUserData("TooltipText", "");
						}
					}
				}
			}
		}
		
		private int getItemCost(int itemNum)
		{
			// Indices outside 0 to 8 cost 0.
			switch(itemNum)
			{
			case 0:
				return EgyptSourcesConstants.ScienceItemCost_0;
			case 1:
				return EgyptSourcesConstants.ScienceItemCost_1;
			case 2:
				return EgyptSourcesConstants.ScienceItemCost_2;
			case 3:
				return EgyptSourcesConstants.ScienceItemCost_3;
			case 4:
				return EgyptSourcesConstants.ScienceItemCost_4;
			case 5:
				return EgyptSourcesConstants.ScienceItemCost_5;
			case 6:
				return EgyptSourcesConstants.ScienceItemCost_6;
			case 7:
				return EgyptSourcesConstants.ScienceItemCost_7;
			case 8:
				return EgyptSourcesConstants.ScienceItemCost_8;
			default:
				return 0;
			}
		}
	}
}

/*
 * Drives the bottom bar of a level screen: five reusable slot buttons that either offer buildings
 * to place (houses mode, three tabs) or resource exchanges to run (resources mode, two tabs). A
 * mode flag and one tab index per mode choose which setup method refills the slots. Each setup
 * method then calls updateMyButtonsAvailability, which checks the slots against lists of templates
 * and exchangers that the availability events keep current. Clicks go through onPressedButton,
 * which shows a missing-resources tooltip, queues a placement command or starts an exchange with a
 * progress display.
 */
using System;
using System.Collections.Generic;
using app;
using events;
using game;
using helpers;
using ni;
using ni.game.based;
using ni.game.based.ui;
using ni.game.logic;
using ni.tween;
using ni.tween.ease;
using ni.ui;
using ni.utils;
using ni.utils.math;
using ni.utils.str;
using UnityEngine;

namespace ui
{
	public class LevelBottomPanel : UIWindowBaseObject
	{
		/// <summary>
		/// Index of the selected tab in houses mode (0 living, 1 religion, 2 production). Each mode
		/// has its own index, so switching to resources mode and back keeps it.
		/// </summary>
		private int myCurrentHousesMode;
		private int myCurrentResourcesMode;
		/// <summary>
		/// Templates reported accessible through HouseAvailabilityEvent; a slot counts as available
		/// only if its name matches one of these. It is filled only by the handlers below and
		/// emptied in onLevelLoaded.
		/// </summary>
		private List<BuildingTemplate> myBuildingTemplates = new List<BuildingTemplate>();
		/// <summary>
		/// Same role for exchangers, filled through ExchangerAvailabilityEvent.
		/// </summary>
		private List<ResourceExchanger> myExchangers = new List<ResourceExchanger>();
		/// <summary>
		/// True for houses mode and false for resources mode; it selects both which tab index
		/// applies and which availability list is checked.
		/// </summary>
		private bool myHouses = true;
		/// <summary>
		/// The same five button objects are refilled for every tab; a tab with fewer entries hides
		/// the trailing slots.
		/// </summary>
		private LevelBottomPanelButton[] myButtons = new LevelBottomPanelButton[5];
		/// <summary>
		/// Index i pairs the highlighted variant of tab i (On, shown when selected) with the plain
		/// variant (Off, clicked to select it). Exactly one of each pair is visible for each shown
		/// tab.
		/// </summary>
		private NIButton[] myTabButtonsOn = new NIButton[3];
		private NIButton[] myTabButtonsOff = new NIButton[3];
		private NIButton myHousesModeButtonOn;
		private NIButton myHousesModeButtonOff;
		private NIButton myResourcesModeButtonOn;
		private NIButton myResourcesModeButtonOff;
		private string[] myHousingTabNames = new string[3]
		{
			"%HOUSING_BTN%",
			"%RELIGION_BTN%",
			"%PRODUCTION_BTN%"
		};
		private string[] myResourcesTabNames = new string[2]
		{
			"%TOOLS_BTN%",
			"%WORKERS_BTN%"
		};
		/// <summary>
		/// Parallel to the names array below: slot i gets icon i and name i. The names are matched
		/// against building info and template names.
		/// </summary>
		private string[] myLivingHousesIcons = new string[5]
		{
			"Itm_icons_0",
			"Itm_icons_1",
			"Itm_icons_2",
			"Itm_icons_3",
			"Itm_icons_4"
		};
		private string[] myLivingHousesNames = new string[5]
		{
			"hut",
			"house",
			"villa",
			"manor",
			"palace"
		};
		private string[] myReligionHousesIcons = new string[5]
		{
			"Itm_icons_5",
			"Itm_icons_6",
			"Itm_icons_7",
			"Itm_icons_8",
			"Itm_icons_9"
		};
		private string[] myReligionHousesNames = new string[5]
		{
			"obelisk",
			"temple",
			"council",
			"horuseye",
			"treasury"
		};
		private string[] myProductionHousesIcons = new string[4]
		{
			"Itm_icons_10",
			"Itm_icons_11",
			"Itm_icons_12",
			"Itm_icons_13"
		};
		private string[] myProductionHousesNames = new string[4]
		{
			"quarry",
			"workshop",
			"stable",
			"barracks"
		};
		private string[] myWorkersButtonsIcons = new string[5]
		{
			"Itm_icons_14",
			"Itm_icons_15",
			"Itm_icons_16",
			"Itm_icons_17",
			"Itm_icons_18"
		};
		/// <summary>
		/// These names are matched against exchanger names in adjustExchangerButton and
		/// onPressedButton.
		/// </summary>
		private string[] myWorkersButtonsNames = new string[5]
		{
			"workers 0",
			"workers 1",
			"workers 2",
			"workers 3",
			"workers 4"
		};
		/// <summary>
		/// One state object per workers slot, handed to the button by setStateHolder, so a
		/// delivery's progress is kept per slot and per tab and shows again when the tab is
		/// reopened.
		/// </summary>
		private LevelBottomPanelButtonState[] myWorkersButtonsStates = new LevelBottomPanelButtonState[5]
		{
			new LevelBottomPanelButtonState(),
			new LevelBottomPanelButtonState(),
			new LevelBottomPanelButtonState(),
			new LevelBottomPanelButtonState(),
			new LevelBottomPanelButtonState()
		};
		private string[] myToolsButtonsIcons = new string[5]
		{
			"Itm_icons_19",
			"Itm_icons_20",
			"Itm_icons_21",
			"Itm_icons_22",
			"Itm_icons_23"
		};
		private string[] myToolsButtonsNames = new string[5]
		{
			"tools 0",
			"tools 1",
			"tools 2",
			"tools 3",
			"tools 4"
		};
		private LevelBottomPanelButtonState[] myToolsButtonsStates = new LevelBottomPanelButtonState[5]
		{
			new LevelBottomPanelButtonState(),
			new LevelBottomPanelButtonState(),
			new LevelBottomPanelButtonState(),
			new LevelBottomPanelButtonState(),
			new LevelBottomPanelButtonState()
		};
		private const int RESOURCES_MODES_COUNT = 2;
		private const int HOUSES_MODES_COUNT = 3;

		/// <summary>
		/// Wires the tab and mode buttons, builds the five slot buttons, shows the initial mode and
		/// subscribes to availability and building events.
		/// </summary>
		protected override void onCreated()
		{
			base.onCreated();
			for (int i = 0; i < myTabButtonsOn.Length; i++)
			{
				// Tab children are named "tab_{i}_{state}", where state 1 is the selected variant
				// and 0 the unselected one.
				myTabButtonsOn[i] = getChildByName<NIButton>("tab_" + i + "_1");
				// Clicking the already selected tab only plays the sound.
				myTabButtonsOn[i].addListener(delegate
				{
					Core.audioManager.playSound("mouse_click");
				});
				myTabButtonsOff[i] = getChildByName<NIButton>("tab_" + i + "_0");
				myTabButtonsOff[i].addListener(delegate(NIButtonBase btn)
				{
					Core.audioManager.playSound("mouse_click");
					// Finds the clicked tab by reference; 0 stays as the fallback if no Off button
					// matches.
					int clickedTabIndex = 0;
					for (int j = 0; j < myTabButtonsOff.Length; j++)
					{
						if (myTabButtonsOff[j] == btn)
						{
							clickedTabIndex = j;
						}
					}
					// The clicked index goes to whichever mode is active. In resources mode only
					// indices 0 and 1 can be clicked, because the third tab is hidden.
					if (myHouses)
					{
						myCurrentHousesMode = clickedTabIndex;
						setupMode();
					}
					else
					{
						myCurrentResourcesMode = clickedTabIndex;
						setupMode();
					}
					setupTabs();
				});
			}
			myHousesModeButtonOn = getChildByName<NIButton>("housesButton");
			myHousesModeButtonOff = getChildByName<NIButton>("housesButtonInactive");
			myResourcesModeButtonOn = getChildByName<NIButton>("resourcesButton");
			myResourcesModeButtonOff = getChildByName<NIButton>("resourcesButtonInactive");
			// The On variant marks the current mode, so clicking it changes nothing.
			myHousesModeButtonOn.addListener(delegate
			{
				Core.audioManager.playSound("mouse_click");
			});
			myResourcesModeButtonOn.addListener(delegate
			{
				Core.audioManager.playSound("mouse_click");
			});
			// Switching mode keeps that mode's last selected tab.
			myHousesModeButtonOff.addListener(delegate
			{
				Core.audioManager.playSound("mouse_click");
				myHouses = true;
				setupMode();
			});
			myResourcesModeButtonOff.addListener(delegate
			{
				Core.audioManager.playSound("mouse_click");
				myHouses = false;
				setupMode();
			});
			// The buttons must exist before setupMode fills them.
			createButtons();
			setupMode();
			listenEvents<HouseAvailabilityEvent>(handleHouseAvailabilityEvent);
			listenEvents<ExchangerAvailabilityEvent>(handleExchangerAvailabilityEvent);
			listenEvents<BuildingDemolishedEvent>(handleBuildingDemolishedEvent);
			listenEvents<BuildingCreatedEvent>(handleBuildingCreatedEvent);
		}

		/// <summary>
		/// Resets the panel for a new level: houses mode, first tab in both modes, cleared progress
		/// and tooltips.
		/// </summary>
		public void onLevelLoaded()
		{
			// The lists are emptied before the forced rechecks below; afterwards they hold only
			// entries reported through the availability handlers.
			myExchangers.Clear();
			myBuildingTemplates.Clear();
			List<BuildingTemplate> buildingTemplates = EgyptBootManager.getBuildingTemplates();
			for (int i = 0; i < buildingTemplates.Count; i++)
			{
				buildingTemplates[i].checkAvailability(bForce: true);
			}
			List<ResourceExchangers> resourceExchangersList = EgyptBootManager.getResourceExchangersList();
			for (int j = 0; j < resourceExchangersList.Count; j++)
			{
				ResourceExchangers resourceExchangers = resourceExchangersList[j];
				for (int k = 0; k < resourceExchangers.myResourceExchangerList.Count; k++)
				{
					ResourceExchanger resourceExchanger = resourceExchangers.myResourceExchangerList[k];
					resourceExchanger._updateAvailability(bForce: true);
				}
			}
			myHouses = true;
			myCurrentHousesMode = 0;
			myCurrentResourcesMode = 0;
			for (int l = 0; l < myButtons.Length; l++)
			{
				myButtons[l].resetProgressState();
			}
			cancelShowAllTooltips();
			setupMode();
		}

		/// <summary>
		/// Keeps myBuildingTemplates in step with template accessibility and refreshes the slots.
		/// While the panel is inactive the refresh is skipped, but the list still changes.
		/// </summary>
		public void handleHouseAvailabilityEvent(HouseAvailabilityEvent evt)
		{
			if (evt.IsAccessible)
			{
				myBuildingTemplates.Add(evt.myBuildingTemplate);
			}
			else
			{
				myBuildingTemplates.Remove(evt.myBuildingTemplate);
			}
			updateMyButtonsAvailability();
		}

		public void handleExchangerAvailabilityEvent(ExchangerAvailabilityEvent evt)
		{
			if (evt.IsAccessible)
			{
				myExchangers.Add(evt.myExchanger);
			}
			else
			{
				myExchangers.Remove(evt.myExchanger);
			}
			updateMyButtonsAvailability();
		}

		/// <summary>
		/// Only the tab currently shown is rebuilt: quarry changes redo the tools slots (resources
		/// tab 0) and workshop changes redo the workers slots (resources tab 1).
		/// </summary>
		public void handleBuildingDemolishedEvent(BuildingDemolishedEvent evt)
		{
			if (LogicHelper.isEqualNames(evt.myBuilding.getBuildingInfo().myName, "quarry") && !myHouses && myCurrentResourcesMode == 0)
			{
				setToolsButtons();
			}
			else if (LogicHelper.isEqualNames(evt.myBuilding.getBuildingInfo().myName, "workshop") && !myHouses && myCurrentResourcesMode == 1)
			{
				setWorkersButtons();
			}
		}

		public void handleBuildingCreatedEvent(BuildingCreatedEvent evt)
		{
			if (LogicHelper.isEqualNames(evt.myBuilding.getBuildingInfo().myName, "quarry") && !myHouses && myCurrentResourcesMode == 0)
			{
				setToolsButtons();
			}
			else if (LogicHelper.isEqualNames(evt.myBuilding.getBuildingInfo().myName, "workshop") && !myHouses && myCurrentResourcesMode == 1)
			{
				setWorkersButtons();
			}
		}

		/// <summary>
		/// Hides every tab variant first, then shows the On or Off variant for each visible tab.
		/// For example, houses mode with myCurrentHousesMode 1 shows tab_0_0, tab_1_1 and tab_2_0.
		/// </summary>
		private void setupTabs()
		{
			for (int i = 0; i < myTabButtonsOn.Length; i++)
			{
				myTabButtonsOn[i].setActive(isActive: false);
				myTabButtonsOff[i].setActive(isActive: false);
			}
			if (myHouses)
			{
				for (int j = 0; j < myTabButtonsOn.Length; j++)
				{
					if (myCurrentHousesMode == j)
					{
						myTabButtonsOn[j].setActive(isActive: true);
						myTabButtonsOn[j].setText("tab_" + j + "_1_text", myHousingTabNames[j]);
					}
					else
					{
						myTabButtonsOff[j].setActive(isActive: true);
						myTabButtonsOff[j].setText("tab_" + j + "_0_text", myHousingTabNames[j]);
					}
				}
				return;
			}
			// RESOURCES_MODES_COUNT matches myResourcesTabNames.Length; the third tab stays hidden
			// in resources mode.
			for (int k = 0; k < RESOURCES_MODES_COUNT; k++)
			{
				if (myCurrentResourcesMode == k)
				{
					myTabButtonsOn[k].setActive(isActive: true);
					myTabButtonsOn[k].setText("tab_" + k + "_1_text", myResourcesTabNames[k]);
				}
				else
				{
					myTabButtonsOff[k].setActive(isActive: true);
					myTabButtonsOff[k].setText("tab_" + k + "_0_text", myResourcesTabNames[k]);
				}
			}
		}

		public static LevelBottomPanel createPanel()
		{
			LevelBottomPanel levelBottomPanel = Core.windowManager.createAsControl<LevelBottomPanel>("levelBottomPanel");
			levelBottomPanel.loadFromFile("Data/Windows/LevelBottomPanel");
			return levelBottomPanel;
		}

		/// <summary>
		/// Shows the On variant of the current mode button and the Off variant of the other,
		/// refills the five slots for the selected tab, then redraws the tabs. A tab index outside
		/// the switch cases leaves the slots as they were.
		/// </summary>
		private void setupMode()
		{
			if (myHouses)
			{
				myHousesModeButtonOn.setActive(isActive: true);
				myHousesModeButtonOff.setActive(isActive: false);
				myResourcesModeButtonOn.setActive(isActive: false);
				myResourcesModeButtonOff.setActive(isActive: true);
				switch (myCurrentHousesMode)
				{
				case 0:
					setLivingHouses();
					break;
				case 1:
					setReligionHouses();
					break;
				case 2:
					setProductionHouses();
					break;
				}
			}
			else
			{
				myHousesModeButtonOn.setActive(isActive: false);
				myHousesModeButtonOff.setActive(isActive: true);
				myResourcesModeButtonOn.setActive(isActive: true);
				myResourcesModeButtonOff.setActive(isActive: false);
				switch (myCurrentResourcesMode)
				{
				case 0:
					setToolsButtons();
					break;
				case 1:
					setWorkersButtons();
					break;
				}
			}
			setupTabs();
		}

		private void createButtons()
		{
			BaseObject backPanel = getChildByName<BaseObject>("backPanel");
			// The slots are laid out from x = -4.1 in steps of 2.4, giving -4.1, -1.7, 0.7, 3.1
			// and 5.5.
			Vector3 buttonPosition = new Vector3(-4.1f, -0.14f, -0.01f);
			for (int i = 0; i < myButtons.Length; i++)
			{
				LevelBottomPanelButton levelBottomPanelButton = LevelBottomPanelButton.createButton();
				backPanel.addChild(levelBottomPanelButton);
				levelBottomPanelButton.myParentPanel = this;
				levelBottomPanelButton.transform.localPosition = buttonPosition;
				buttonPosition = new Vector3(buttonPosition.x + 2.4f, buttonPosition.y, buttonPosition.z);
				myButtons[i] = levelBottomPanelButton;
				// Finds the slot index at click time by comparing each slot's inner button with
				// the sender.
				levelBottomPanelButton.addListener(delegate(NIButtonBase btn)
				{
					for (int j = 0; j < myButtons.Length; j++)
					{
						if (myButtons[j].getButton() == btn)
						{
							onPressedButton(j);
							Core.audioManager.playSound("mouse_click");
						}
					}
				});
				// infoButton is declared inside the loop, so each listener captures its own slot's
				// info button.
				NIButton infoButton = levelBottomPanelButton.getInfoButton();
				infoButton.addListener(delegate(NIButtonBase btn)
				{
					for (int j = 0; j < myButtons.Length; j++)
					{
						if (myButtons[j].getInfoButton() == infoButton)
						{
							onPressedInfoButton(j);
							Core.audioManager.playSound("mouse_click");
						}
					}
				});
			}
		}

		/// <summary>
		/// Slots without an entry are hidden. Each visible slot gets an icon, a name, a localized
		/// label and its price data, and then availability is recalculated.
		/// </summary>
		private void setLivingHouses()
		{
			for (int i = 0; i < myButtons.Length; i++)
			{
				if (i < myLivingHousesIcons.Length)
				{
					myButtons[i].setHouseIcon("Textures/ui/levelBottomPanel/" + myLivingHousesIcons[i]);
					myButtons[i].setButtonName(myLivingHousesNames[i]);
					myButtons[i].setActive(isActive: true);
					myButtons[i].setText("text", StringUtils.asLocalizationKey(myLivingHousesNames[i]));
					adjustHouseButton(myButtons[i]);
				}
				else
				{
					myButtons[i].setActive(isActive: false);
				}
				myButtons[i].applyModifications();
			}
			updateMyButtonsAvailability();
		}

		/// <summary>
		/// Stops at the first inactive button, relying on the setup methods hiding only trailing
		/// slots.
		/// </summary>
		public void cancelShowAllTooltips()
		{
			for (int i = 0; i < myButtons.Length; i++)
			{
				if (myButtons[i].isActiveDeeply())
				{
					myButtons[i].cancelShowAllTooltips();
				}
				else
				{
					break;
				}
			}
		}

		private void setReligionHouses()
		{
			for (int i = 0; i < myButtons.Length; i++)
			{
				if (i < myReligionHousesIcons.Length)
				{
					myButtons[i].setHouseIcon("Textures/ui/levelBottomPanel/" + myReligionHousesIcons[i]);
					myButtons[i].setButtonName(myReligionHousesNames[i]);
					myButtons[i].setActive(isActive: true);
					myButtons[i].setText("text", StringUtils.asLocalizationKey(myReligionHousesNames[i]));
					adjustHouseButton(myButtons[i]);
				}
				else
				{
					myButtons[i].setActive(isActive: false);
				}
				myButtons[i].applyModifications();
			}
			updateMyButtonsAvailability();
		}

		/// <summary>
		/// There are only four production entries, so the fifth slot is hidden here.
		/// </summary>
		private void setProductionHouses()
		{
			for (int i = 0; i < myButtons.Length; i++)
			{
				if (i < myProductionHousesIcons.Length)
				{
					myButtons[i].setHouseIcon("Textures/ui/levelBottomPanel/" + myProductionHousesIcons[i]);
					myButtons[i].setButtonName(myProductionHousesNames[i]);
					myButtons[i].setActive(isActive: true);
					myButtons[i].setText("text", StringUtils.asLocalizationKey(myProductionHousesNames[i]));
					adjustHouseButton(myButtons[i]);
				}
				else
				{
					myButtons[i].setActive(isActive: false);
				}
				myButtons[i].applyModifications();
			}
			updateMyButtonsAvailability();
		}

		/// <summary>
		/// Unlike the house setups, the label here is set by adjustExchangerButton from the
		/// exchanger's buy resource and amount.
		/// </summary>
		private void setWorkersButtons()
		{
			for (int i = 0; i < myButtons.Length; i++)
			{
				if (i < myWorkersButtonsIcons.Length)
				{
					myButtons[i].setHouseIcon("Textures/ui/levelBottomPanel/" + myWorkersButtonsIcons[i]);
					myButtons[i].setButtonName(myWorkersButtonsNames[i]);
					// Binds the slot to its workers state, so any running progress is shown on
					// this tab.
					myButtons[i].setStateHolder(myWorkersButtonsStates[i]);
					adjustExchangerButton(myButtons[i]);
				}
				else
				{
					myButtons[i].setActive(isActive: false);
				}
				myButtons[i].applyModifications();
			}
			updateMyButtonsAvailability();
		}

		private void setToolsButtons()
		{
			for (int i = 0; i < myButtons.Length; i++)
			{
				if (i < myToolsButtonsIcons.Length)
				{
					myButtons[i].setHouseIcon("Textures/ui/levelBottomPanel/" + myToolsButtonsIcons[i]);
					myButtons[i].setButtonName(myToolsButtonsNames[i]);
					myButtons[i].setStateHolder(myToolsButtonsStates[i]);
					adjustExchangerButton(myButtons[i]);
				}
				else
				{
					myButtons[i].setActive(isActive: false);
				}
			}
			updateMyButtonsAvailability();
		}

		/// <summary>
		/// Prepares a slot for an exchanger: no info button, a lock based on the level set for
		/// exchangers, and iconBack1 hidden (house slots show it). The first exchanger whose name
		/// matches the button fills icon0/text0 with the resource to sell and its amount. It also
		/// sets the label from a key built from buy name and amount ("bread" and 3 give "bread_x3")
		/// and the profit text ("bread=3;"). The break leaves only the inner loop, so later groups
		/// are still searched.
		/// </summary>
		private void adjustExchangerButton(LevelBottomPanelButton button)
		{
			button.setActive(isActive: true);
			button.showInfoButton(isShow: false);
			button.setLock(!LogicHelper.isAvailableAtCurrentLevel(EgyptSourcesConstants.ExchangersAvailableFromLevel));
			// "{}" in the localized text is replaced by the level number.
			button.setLockText(Core.locale.get("%AVAILABLE_FROM_LEVEL%").Replace("{}", EgyptSourcesConstants.ExchangersAvailableFromLevel.ToString()));
			button.getChildByName<SpriteObject>("iconBack1").setActive(isActive: false);
			button.applyModifications();
			foreach (ResourceExchangers myResourceExchangers in EgyptBootManager.myResourceExchangersList)
			{
				foreach (ResourceExchanger myResourceExchanger in myResourceExchangers.myResourceExchangerList)
				{
					if (!LogicHelper.isEqualNames(button.gameObject.name, myResourceExchanger.getName()))
					{
						continue;
					}
					button.getChildByName<SpriteObject>("icon0").setSprite("Textures/ui/icons/" + myResourceExchanger.getSellResourceName() + "_icon32", isCommon: false);
					button.getChildByName<ni.game.based.text.TextObject>("text0").setTextAsIs(myResourceExchanger.getSellAmountToSpend().ToString());
					button.setText("text", StringUtils.asLocalizationKey(myResourceExchanger.getBuyResourceName() + "_x" + myResourceExchanger.getBuyAmount()));
					button.setProfitText(myResourceExchanger.getBuyResourceName() + "=" + myResourceExchanger.getBuyAmount() + ";");
					break;
				}
			}
		}

		/// <summary>
		/// Fills slot entry k with price entry k of the building's first level, using icon{k} and
		/// text{k}; the closure's counter i steps through the forEach. If no building info matches
		/// the name, only the progress display is hidden.
		/// </summary>
		private void adjustHouseButton(LevelBottomPanelButton button)
		{
			button.showProgressState(show: false);
			button.getChildByName<SpriteObject>("iconBack1").setActive(isActive: true);
			BuildingInfo buildingInfoByName = EgyptBootManager.getBuildingInfoByName(button.gameObject.name);
			if (buildingInfoByName != null)
			{
				int i = 0;
				buildingInfoByName.myLevels[0].myBuildingPrice.forEach(delegate(ni.utils.calc.Variable v)
				{
					button.getChildByName<SpriteObject>("icon" + i).setSprite("Textures/ui/icons/" + v.getName() + "_icon32", isCommon: false);
					button.getChildByName<ni.game.based.text.TextObject>("text" + i).setTextAsIs(v.getValue().ToString());
					i++;
				});
				button.setProfitText(buildingInfoByName.myBuildingFeatures);
				button.setLock(!LogicHelper.isAvailableAtCurrentLevel(buildingInfoByName.availableFromLevel));
				button.setLockText(Core.locale.get("%AVAILABLE_FROM_LEVEL%").Replace("{}", buildingInfoByName.availableFromLevel.ToString()));
				// The info button is shown only when the building is unlocked at the current
				// level.
				button.showInfoButton(LogicHelper.isAvailableAtCurrentLevel(buildingInfoByName.availableFromLevel));
			}
			button.applyModifications();
		}

		/// <summary>
		/// Asks the game to start placement for the slot's template. With isBuildMode false (info
		/// button) the command is sent even for templates with BLOCK_CREATING; with true it is sent
		/// only when creation is not blocked. The event is queued as a job rather than fired inside
		/// the click handler.
		/// </summary>
		private void choosePlaceToBuildCommand(int index, bool isBuildMode)
		{
			BuildingTemplate template = EgyptBootManager.getBuildingTemplateByName(myButtons[index].name);
			if (template != null && (!template.myInfo.BLOCK_CREATING || !isBuildMode))
			{
				Core.jobProcessor.queueJob(0, delegate
				{
					Core.eventRouter.fireEvent(new ChoosePlaceToBuildCommand(template, isBuildMode));
				}, "ChoosePlaceToBuildCommand");
			}
		}

		/// <summary>
		/// Exchanger slots hide the info button, so only houses mode acts on it.
		/// </summary>
		private void onPressedInfoButton(int index)
		{
			if (myHouses)
			{
				choosePlaceToBuildCommand(index, isBuildMode: false);
			}
		}

		/// <summary>
		/// Handles a slot click in three ways. A red-bordered slot shows which resources are
		/// needed, a houses slot starts placement, and an available exchanger slot starts a
		/// delivery with a progress display.
		/// </summary>
		private void onPressedButton(int index)
		{
			// A logic variable set to 1 blocks all slot clicks.
			if (TypeConvert.asFloat(Core.logicManager.getVariable("ui.level.lock.bottompanelbuttons").getValue()) == 1f)
			{
				return;
			}
			if (myHouses)
			{
				if (myButtons[index].hasRedBorder())
				{
					// Collects the first level's price as "name=value;" pairs; for example, 10
					// stone and 5 wood give "stone=10;wood=5;". This path returns before
					// applyModifications.
					string resourcesText = string.Empty;
					foreach (BuildingTemplate buildingTemplate in EgyptBootManager.getBuildingTemplates())
					{
						if (!LogicHelper.isEqualNames(myButtons[index].gameObject.name, buildingTemplate.myInfo.myName))
						{
							continue;
						}
						buildingTemplate.myInfo.myLevels[0].myBuildingPrice.forEach(delegate(ni.utils.calc.Variable v)
						{
							resourcesText = resourcesText + v.getName() + "=" + v.getValue() + ";";
						});
						break;
					}
					myButtons[index].showNotEnoughResourcesTooltip(resourcesText);
					return;
				}
				else
				{
					choosePlaceToBuildCommand(index, isBuildMode: true);
				}
			}
			else if (myButtons[index].hasRedBorder())
			{
				foreach (ResourceExchangers myResourceExchangers in EgyptBootManager.myResourceExchangersList)
				{
					foreach (ResourceExchanger myResourceExchanger in myResourceExchangers.myResourceExchangerList)
					{
						if (LogicHelper.isEqualNames(myButtons[index].gameObject.name, myResourceExchanger.getName()))
						{
							myButtons[index].showNotEnoughResourcesTooltip(myResourceExchanger.getSellResourceName() + "=" + myResourceExchanger.getSellAmountToSpend() + ";");
							break;
						}
					}
				}
			}
			else
			{
				// Only exchangers in the available list can run; the match here is plain string
				// equality on the button name.
				for (int i = 0; i < myExchangers.Count; i++)
				{
					if (myExchangers[i].getName() == myButtons[index].name)
					{
						myExchangers[i].process();
						myButtons[index].showProgressState(show: true);
						// When the delivery timer ends, availability is refreshed only if the
						// panel is still in resources mode, since the slots may have been refilled
						// for a house tab by then.
						myButtons[index].showProgressState(myExchangers[i].getDeliveryTimeInMilliSeconds(), delegate
						{
							if (!myHouses)
							{
								updateMyButtonsAvailability();
							}
						});
						break;
					}
				}
			}
			myButtons[index].applyModifications();
		}

		/// <summary>
		/// Sets the enabled and red-border state of each slot from the current mode's availability
		/// list. A slot that is unavailable, not locked and unaffordable gets a red border and
		/// stays enabled, so its click reaches the missing-resources tooltip in onPressedButton.
		/// </summary>
		private void updateMyButtonsAvailability()
		{
			// Nothing is updated while the panel is inactive; the setup methods recalculate it
			// when they run.
			if (!isActiveAndEnabled)
			{
				return;
			}
			if (myHouses)
			{
				for (int i = 0; i < myButtons.Length; i++)
				{
					bool isTemplateAvailable = isBuildingTemplateForButtonAvailable(myButtons[i].name);
					myButtons[i].setEnabled(isTemplateAvailable);
					if (!isTemplateAvailable && !myButtons[i].isLocked())
					{
						foreach (BuildingTemplate buildingTemplate in EgyptBootManager.getBuildingTemplates())
						{
							if (!LogicHelper.isEqualNames(myButtons[i].gameObject.name, buildingTemplate.myInfo.myName))
							{
								continue;
							}
							if (!CityBuilderHelper.checkResources(buildingTemplate.myInfo.myLevels[0].myBuildingPrice))
							{
								myButtons[i].setRedBorder(isRed: true);
								myButtons[i].setEnabled(isEnabled: true);
							}
							break;
						}
					}
					else
					{
						myButtons[i].setRedBorder(isRed: false);
					}
					myButtons[i].applyModifications();
				}
				return;
			}
			for (int j = 0; j < myButtons.Length; j++)
			{
				bool isExchangerAvailable = isExchangerForButtonAvailable(myButtons[j].name);
				// Any delivery in progress disables every exchanger slot and suppresses red
				// borders.
				myButtons[j].setEnabled(isExchangerAvailable && !ResourceExchanger.isDeliveryInProgress());
				if (!isExchangerAvailable && !myButtons[j].isLocked() && !ResourceExchanger.isDeliveryInProgress())
				{
					foreach (ResourceExchangers myResourceExchangers in EgyptBootManager.myResourceExchangersList)
					{
						foreach (ResourceExchanger myResourceExchanger in myResourceExchangers.myResourceExchangerList)
						{
							if (LogicHelper.isEqualNames(myButtons[j].gameObject.name, myResourceExchanger.getName()))
							{
								if (!CityBuilderHelper.checkResource(myResourceExchanger.getSellResourceName(), myResourceExchanger.getSellAmountToSpend().ToString()))
								{
									myButtons[j].setRedBorder(isRed: true);
									myButtons[j].setEnabled(isEnabled: true);
								}
								break;
							}
						}
					}
				}
				else
				{
					myButtons[j].setRedBorder(isRed: false);
				}
				myButtons[j].applyModifications();
			}
		}

		/// <summary>
		/// True only for a template in the available list whose name matches and whose creation is
		/// not blocked.
		/// </summary>
		private bool isBuildingTemplateForButtonAvailable(string name)
		{
			for (int i = 0; i < myBuildingTemplates.Count; i++)
			{
				if (!myBuildingTemplates[i].myInfo.BLOCK_CREATING && LogicHelper.isEqualNames(name, myBuildingTemplates[i].myInfo.myName))
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Linear match by name against the available exchangers.
		/// </summary>
		private bool isExchangerForButtonAvailable(string name)
		{
			for (int i = 0; i < myExchangers.Count; i++)
			{
				if (LogicHelper.isEqualNames(name, myExchangers[i].getName()))
				{
					return true;
				}
			}
			return false;
		}
	}
}

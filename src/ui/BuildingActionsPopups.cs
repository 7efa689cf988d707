/*
 * Drives the popup of actions for the last clicked building. On creation it caches its action
 * buttons by name, and each click plays a sound, fires a grid ClickHoverEvent and hides the popup;
 * the buttons start disabled. On show it reads the clicked building, fills in its name,
 * description and stars, chooses which buttons appear and builds their tooltips, then starts a
 * 2000 close timer that re-arms while the pointer is over the popup. Each update either closes the
 * popup on a left click outside it or refreshes button enabled states and tooltip classes. A logic
 * variable can lock the popup open; while it is set, a polling job takes over the closing. The
 * subclasses adjust the income line, the crosses or the button set.
 */
using ni;
using ni.utils.calc;
using ni.game.based;
using app;
using ni.game.based.ui;
using ni.utils.math;
using ni.utils.str;
using ni.game.based.text;
using game;
using System;
using game.grid;
using ni.game.logic;
using UnityEngine;
using ni.utils.log;
using ni.@async;

namespace ui
{
	public class BuildingActionsPopupBase : UIWindowObject
	{
		/// <summary>
		/// The pending auto-close job queued by startWindowCloseTimer, or null when none is queued.
		/// </summary>
		FunctionJob destroyPopupByTimerJob = null;
		/// <summary>
		/// Set on every show from the last clicked building; while it is null, button preparation
		/// and state updates do nothing.
		/// </summary>
		public BuildingObject myBuilding = null;
		/// <summary>
		/// A job that polls for the lock to be released. While it is non-null,
		/// checkIfCanBeDestroyed returns false.
		/// </summary>
		FunctionJob myDestroyBuildingActionPopupChecker = null;

		/// <summary>
		/// Cached by name in onCreated. Each of these can be null if the popup has no such child,
		/// and updateButtonsStates checks for that before use.
		/// </summary>
		BuildingActionButton myBuildButton = null;
		BuildingActionButton myUpgradeButton = null;
		BuildingActionButton myFrescoButton = null;
		BuildingActionButton myBuildStatueButton = null;
		BuildingActionButton myDemolishButton = null;
		BuildingActionButton mySellButton = null;
		BuildingActionButton myBuyButton = null;
		BuildingActionButton myRepairButton = null;
		BuildingActionButton myRescueButton = null;

		protected override void onCreated()
		{
			base.onCreated();
			// Without the includeInactive argument, Unity returns only active children, so a
			// button inactive at this point gets no click listener.
			var buttons = GetComponentsInChildren<BuildingActionButton>();
			foreach (var button in buttons)
			{
				button.addListener(delegate (NIButtonBase btn)
				{
					Core.audioManager.playSound("mouse_click", false, 8);
					Core.eventRouter.fireEvent(new ClickHoverEvent(EgyptLevel.getLevelGrid(), true));
					hide();
				}
				);
				// Buttons start disabled, and updateButtonsStates enables each one from its
				// action's canProcess.
				button.setEnabled(false);
			}
			myBuildButton = getChildByName<BuildingActionButton>("BuildButton");
			myUpgradeButton = getChildByName<BuildingActionButton>("UpgradeButton");
			myFrescoButton = getChildByName<BuildingActionButton>("FrescoButton");
			myBuildStatueButton = getChildByName<BuildingActionButton>("BuildStatueButton");
			myDemolishButton = getChildByName<BuildingActionButton>("DemolishButton");
			mySellButton = getChildByName<BuildingActionButton>("SellButton");
			myBuyButton = getChildByName<BuildingActionButton>("BuyButton");
			myRepairButton = getChildByName<BuildingActionButton>("RepairButton");
			myRescueButton = getChildByName<BuildingActionButton>("RescueButton");
		}

		public override void hide()
		{
			// Disabling on hide means the next show again starts with disabled buttons until the
			// first update pass runs.
			var buttons = GetComponentsInChildren<BuildingActionButton>();
			foreach (var button in buttons)
			{
				button.setEnabled(false);
			}
			base.hide();
		}

		public void cancelIfCanBeDestroyedChecker()
		{
			if (myDestroyBuildingActionPopupChecker != null)
			{
				Core.jobProcessor.cancelJob(myDestroyBuildingActionPopupChecker);
				myDestroyBuildingActionPopupChecker = null;
			}
		}

		protected override void onUpdateEvent()
		{
			if (isActiveDeeply())
			{
				// A left click that lands outside the popup and its children closes it unless the
				// lock is set. In every other case, including a locked outside click, the button
				// states are refreshed on each update.
				if (Core.windowManager.isLBClicked() && !isMouseHoveredDeeply()
					&& !checkIfLocked())
				{
					cancelDestroyPopupByTimerJob();
					Core.eventRouter.fireEvent(new ClickHoverEvent(EgyptLevel.getLevelGrid(), true));
					hide();
				}
				else
				{
					updateButtonsStates();
				}
			}
		}

		public bool checkIfLocked()
		{
			var varLocked = Core.logicManager.getVariable("ui.level.lock.buildingpopup");
			// The popup counts as locked only when the variable's value is exactly 1; any other
			// value counts as unlocked.
			return varLocked.getValue().asFloat() == 1;
		}

		/// <summary>
		/// Returns true only when no checker is pending and the lock is clear. If the lock is set,
		/// it queues a checker with a 100 delay and returns false. Once the lock clears, the
		/// checker cancels itself, clears the field and closes the popup, unless the pointer is
		/// over it. While a checker is pending, every call returns false without queuing another.
		/// </summary>
		public bool checkIfCanBeDestroyed()
		{
			if (myDestroyBuildingActionPopupChecker == null)
			{
				if (checkIfLocked())
				{
					myDestroyBuildingActionPopupChecker = Core.jobProcessor.queueJob(100, delegate ()
					{
						if (!checkIfLocked())
						{
							// The checker cancels its own job once the lock is gone.
							Core.jobProcessor.cancelJob(myDestroyBuildingActionPopupChecker);
							myDestroyBuildingActionPopupChecker = null;
							if (!isMouseHoveredDeeply())
							{
								// The ClickHoverEvent is fired only if the popup is still active,
								// but it is deactivated and hidden either way.
								if (isActiveDeeply())
								{
									Core.eventRouter.fireEvent(new ClickHoverEvent(EgyptLevel.getLevelGrid(), true));
								}
								setActive(false);
								hide();
							}
						}
					}
					, "myDestroyBuildingActionPopupChecker", true, 0
					);
					return false;
				}
			}
			else
			{
				return false;
			}
			return true;
		}

		protected override void onDestroyEvent()
		{
			// The close timer is cancelled before teardown so its delegate is not left to run for
			// a destroyed popup.
			cancelDestroyPopupByTimerJob();
			base.onDestroyEvent();
		}


		protected override void onShow()
		{
			// initialize runs first so that the building, buttons and tooltips are set before the
			// close timer starts counting.
			initialize();
			startWindowCloseTimer();
		}


		public void cancelDestroyPopupByTimerJob()
		{
			if (destroyPopupByTimerJob != null)
			{
				Core.jobProcessor.cancelJob(destroyPopupByTimerJob);
				destroyPopupByTimerJob = null;
			}
		}

		void startWindowCloseTimer()
		{
			// Cancelling first keeps a single close timer. When the popup is locked or a checker
			// is pending, no timer is queued, and the checker handles closing instead.
			cancelDestroyPopupByTimerJob();
			if (!checkIfCanBeDestroyed())
				return;

			destroyPopupByTimerJob = Core.jobProcessor.queueJob(
				2000,
				delegate ()
				{
					// While the pointer is over the popup the timer re-queues itself, so the popup
					// closes about 2000 after the pointer leaves, not 2000 after it was shown.
					if (!isMouseHoveredDeeply())
					{
						if (isActiveDeeply())
						{
							Core.eventRouter.fireEvent(new ClickHoverEvent(EgyptLevel.getLevelGrid(), true));
						}
						setActive(false);
						hide();
					}
					else
					{
						startWindowCloseTimer();
					}
				},

				"destroyPopupByTimer", false, 0);
		}

		public override void prepareButtonsToShow()
		{
			if (myBuilding != null)
			{
				// Passing true includes inactive children, so buttons hidden on an earlier show
				// can be shown again.
				var buttons = GetComponentsInChildren<BuildingActionButton>(true);
				foreach (var button in buttons)
				{
					switch (button.gameObject.name)
					{
						case "BuildButton":
							// The build button appears only when the building's upgrading action
							// is enabled.
							button.gameObject.SetActive(myBuilding.isActionEnabled(EgyptBuildingWork.Enum.upgrading));
							break;
						case "UpgradeButton":
							{
								var upgradeHoverableSprite = getChildByName<HoverableSpriteObject>("upgradeHoverableSprite");
								// At the top level the hover sprite stands in for the button. For
								// example, with 3 floors, level 2 shows the sprite. The button is
								// toggled only when that sprite exists.
								if (myBuilding.getUpgradeLevel() == myBuilding.getFloorsCount() - 1)
								{
									if (upgradeHoverableSprite != null)
									{
										upgradeHoverableSprite.setActive(true);
										button.setActive(false);
									}
								}
								else
								{
									if (upgradeHoverableSprite != null)
									{
										upgradeHoverableSprite.setActive(false);
										button.setActive(true);
									}

									// The skin follows upgrade levels 0 to 2; any other level
									// keeps the current skin.
									switch (myBuilding.getUpgradeLevel())
									{
										case 0:
											button.Skin.value = EgyptButtonSkinEnum.Enum.upgrade_btn0.ToString();
											button.applySkin();
											break;

										case 1:
											button.Skin.value = EgyptButtonSkinEnum.Enum.upgrade_btn1.ToString();
											button.applySkin();
											break;

										case 2:
											button.Skin.value = EgyptButtonSkinEnum.Enum.upgrade_btn2.ToString();
											button.applySkin();
											break;
									}

								}
							}
							break;
						case "FrescoButton":
							{
								var frescoHoverableSprite = getChildByName<HoverableSpriteObject>("frescoHoverableSprite");
								// A colored building shows the fresco hover sprite instead of the
								// button, following the same pattern as the upgrade button.
								if (myBuilding.isColored())
								{
									if (frescoHoverableSprite != null)
									{
										frescoHoverableSprite.setActive(true);
										button.setActive(false);
									}
								}
								else
								{
									if (frescoHoverableSprite != null)
									{
										frescoHoverableSprite.setActive(false);
										button.setActive(true);
									}
								}
							}
							break;
						case "BuildStatueButton":
							{
								var statueHoverableSprite = getChildByName<HoverableSpriteObject>("statueHoverableSprite");
								// A building that already has a statue shows the statue hover
								// sprite instead of the button.
								if (myBuilding.hasStatue())
								{
									if (statueHoverableSprite != null)
									{
										statueHoverableSprite.setActive(true);
										button.setActive(false);
									}
								}
								else
								{
									if (statueHoverableSprite != null)
									{
										statueHoverableSprite.setActive(false);
										button.setActive(true);
									}
								}
							}
							break;
						case "DemolishButton":
							{
								bool isEnabled = myBuilding.isActionEnabled(EgyptBuildingWork.Enum.demolishing);
								button.gameObject.SetActive(isEnabled);
								var backSprite = getChildByName<SpriteObject>("backSprite");
								if (backSprite != null)
								{
									// The background uses bg0 when demolishing is enabled and bg1
									// otherwise. Sell, buy, repair and rescue buttons are not
									// touched in this switch.
									backSprite.setSprite(isEnabled ?
									"Textures/ui/building_action_bg0" : "Textures/ui/building_action_bg1", false);
								}
							}
							break;
					}
				}
			}
		}

		protected virtual void initialize()
		{
			// The building is read again from the main UI window on every show.
			myBuilding = EgyptBootManager.myLevelMainUIWindow.lastClickedBuilding;
			if (myBuilding != null)
			{
				var buildingNameText = getChildByName<TextObject>("buildingName");
				if (buildingNameText != null)
				{
					buildingNameText.setText(
						myBuilding.getBuildingInfo().myName.asLocalizationKey(), string.Empty);
				}
				var buildingDescText = getChildByName<TextObject>("buildingDesc");
				if (buildingDescText != null)
				{
					// The description key is built from the building's name, so a name of HOUSE
					// gives "%HOUSE_DESC%".
					buildingDescText.setText("%" + myBuilding.getBuildingInfo().myName + "_DESC%", string.Empty);
				}
				setBuildingStars();

				prepareButtonsToShow();
			}
			// Buttons are initialised even without a building; in that case their own initialize
			// returns without change.
			var buttons = GetComponentsInChildren<BuildingActionButton>();
			foreach (var button in buttons)
			{
				button.initialize();
			}
		}

		protected void setBuildingStars()
		{
			var starSpriteObject = getChildByName<SpriteObject>("starsPlace");
			if (starSpriteObject != null && myBuilding != null)
			{
				int currentLevel = myBuilding.getUpgradeLevel();
				// Level 2 loads "Textures/ui/header_star2", and level 0 or below hides the stars.
				if (currentLevel > 0)
				{
					starSpriteObject.setActive(true);
					starSpriteObject.setSprite("Textures/ui/header_star" + currentLevel, false);
				}
				else
				{
					starSpriteObject.setActive(false);
				}
			}
		}

		void updateUpgradeButtonState(BuildingActionButton button)
		{
			if (button != null)
			{
				// Enabled follows the upgrade action's canProcess and is refreshed on every
				// update.
				button.setEnabled(myBuilding.getUpgradeAction().canProcess());
				if (LogicHelper.isAvailableAtCurrentLevel(EgyptSourcesConstants.UpgradeAvailableFromLevel))
				{
					// FirstTooltipClass is restored and the resource text rebuilt only when the
					// class actually differs, so the text is not rebuilt on every update.
					if (button.getUserData("TooltipClass") != button.getUserData("FirstTooltipClass"))
					{
						button.setUserData("TooltipClass", button.getUserData("FirstTooltipClass"));
						button.initialize();
					}
				}
				else
				{
					button.setUserData("TooltipClass", button.getUserData("SecondTooltipClass"));
					// For example, an unlock level of 5 replaces "{}" in the localized text with
					// "5".
					button.setUserData("TooltipText",
						Core.locale.get("%AVAILABLE_FROM_LEVEL%").Replace("{}", EgyptSourcesConstants.UpgradeAvailableFromLevel.ToString()));
				}
			}
		}

		public void updateButtonsStates()
		{
			// Build and upgrade are gated by level, fresco by a workshop, the statue by a quarry,
			// selling by level, and rescue by barracks. Demolish, buy and repair only have their
			// enabled state refreshed.
			if (myBuilding != null)
			{
				updateUpgradeButtonState(myBuildButton);
				updateUpgradeButtonState(myUpgradeButton);
				if (myFrescoButton != null)
				{
					myFrescoButton.setEnabled(myBuilding.getFrescoAction().canProcess());
					if (helpers.CityBuilderHelper.isThereWorkshop())
					{
						if (myFrescoButton.getUserData("TooltipClass") != myFrescoButton.getUserData("FirstTooltipClass"))
						{
							myFrescoButton.setUserData("TooltipClass", myFrescoButton.getUserData("FirstTooltipClass"));
							myFrescoButton.initialize();
						}
					}
					else
					{
						// Without a workshop, the fresco button shows its second tooltip class and
						// text.
						myFrescoButton.setUserData("TooltipClass", myFrescoButton.getUserData("SecondTooltipClass"));
						myFrescoButton.setUserData("TooltipText", myFrescoButton.getUserData("SecondTooltipText"));
					}
				}
				if (myBuildStatueButton != null)
				{
					myBuildStatueButton.setEnabled(myBuilding.getStatueAction().canProcess());
					if (helpers.CityBuilderHelper.isThereQuarry())
					{
						if (myBuildStatueButton.getUserData("TooltipClass") != myBuildStatueButton.getUserData("FirstTooltipClass"))
						{
							myBuildStatueButton.setUserData("TooltipClass", myBuildStatueButton.getUserData("FirstTooltipClass"));
							myBuildStatueButton.initialize();
						}
					}
					else
					{
						// Without a quarry, the statue button shows its second tooltip class and
						// text.
						myBuildStatueButton.setUserData("TooltipClass", myBuildStatueButton.getUserData("SecondTooltipClass"));
						myBuildStatueButton.setUserData("TooltipText", myBuildStatueButton.getUserData("SecondTooltipText"));
					}
				}
				if (myDemolishButton != null)
				{
					myDemolishButton.setEnabled(myBuilding.getDemolishAction().canProcess());
				}
				if (mySellButton != null)
				{
					mySellButton.setEnabled(myBuilding.getSellAction().canProcess());
					if (LogicHelper.isAvailableAtCurrentLevel(EgyptSourcesConstants.BuyAndSellBuildingsAvailableFromLevel))
					{
						if (mySellButton.getUserData("TooltipClass") != mySellButton.getUserData("FirstTooltipClass"))
						{
							mySellButton.setUserData("TooltipClass", mySellButton.getUserData("FirstTooltipClass"));
							mySellButton.initialize();
						}
					}
					else
					{
						mySellButton.setUserData("TooltipClass", mySellButton.getUserData("SecondTooltipClass"));
						// The sell tooltip names the level at which buying and selling become
						// available, in the same way as the upgrade tooltip.
						mySellButton.setUserData("TooltipText",
							Core.locale.get("%AVAILABLE_FROM_LEVEL%").Replace("{}", EgyptSourcesConstants.BuyAndSellBuildingsAvailableFromLevel.ToString()));
					}
				}
				if (myBuyButton != null)
				{
					myBuyButton.setEnabled(myBuilding.getBuyAction().canProcess());
				}
				if (myRepairButton != null)
				{
					myRepairButton.setEnabled(myBuilding.getRepairAction().canProcess());
				}
				if (myRescueButton != null)
				{
					myRescueButton.setEnabled(myBuilding.getRescueAction().canProcess());
					if (helpers.CityBuilderHelper.isThereBarracks())
					{
						if (myRescueButton.getUserData("TooltipClass") != myRescueButton.getUserData("FirstTooltipClass"))
						{
							myRescueButton.setUserData("TooltipClass", myRescueButton.getUserData("FirstTooltipClass"));
							myRescueButton.initialize();
						}
					}
					else
					{
						// Without barracks, the rescue button shows its second tooltip class and
						// text.
						myRescueButton.setUserData("TooltipClass", myRescueButton.getUserData("SecondTooltipClass"));
						myRescueButton.setUserData("TooltipText", myRescueButton.getUserData("SecondTooltipText"));
					}
				}
			}
		}
	}


	/// <summary>
	/// Hides the income progress and shows the crosses after base initialisation, so the crosses
	/// are on whenever the popup opens.
	/// </summary>
	public class BuildingActionsPopupNotOwned : BuildingActionsPopupWithResources
	{
		protected override void setupResLineIncome()
		{
			base.setupResLineIncome();
			myResLineIncome.setIncomeProgressVisibility(false);
		}

		protected override void initialize()
		{
			base.initialize();
			showCrosses(true);
		}
	}

	/// <summary>
	/// Differs from its base only in hiding the income progress.
	/// </summary>
	public class BuildingActionsPopupBuy : BuildingActionsPopupWithResources
	{
		protected override void setupResLineIncome()
		{
			base.setupResLineIncome();
			myResLineIncome.setIncomeProgressVisibility(false);
		}
	}

	/// <summary>
	/// Replaces all button preparation with a demolish-only check; the loop stops at the first
	/// DemolishButton it finds.
	/// </summary>
	public class BuildingActionsPopupSpecial : BuildingActionsPopupWithResources
	{
		public override void prepareButtonsToShow()
		{
			if (myBuilding != null)
			{
				var buttons = GetComponentsInChildren<BuildingActionButton>(true);
				foreach (var button in buttons)
				{
					if (button.gameObject.name == "DemolishButton")
					{
						bool isEnabled = myBuilding.isActionEnabled(EgyptBuildingWork.Enum.demolishing);
						button.gameObject.SetActive(isEnabled);
						break;
					}
				}
			}
		}
	}
}

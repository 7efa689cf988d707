/*
 * Drives the in-level HUD: it builds a top-right status panel, a top-left task panel with a
 * remaining-time bar, and a bottom panel, and keeps them in place when the screen size changes. In
 * onCreated it also opens one instance of each building action popup and info popup, hides them
 * and keeps them across scene loads; building hover, click and broken events then only pick which
 * cached popup to show, position it and hide it again. onCreated must run before init, because
 * init reads the task panel and time bar created there. Each update refreshes task progress and,
 * in timed modes, the time bar. The logic variable "ui.level.suppress.buildinginfopopup" is shared
 * state that gates info popups, and a positive amulet variable pauses time to show a found-amulet
 * tooltip.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

using ni;
using ni.game.based;
using ni.events;
using ni.async;
using ni.ui;
using ni.ui.tooltip;
using ni.utils.calc;
using ni.tween;

using ui;
using events;

using ni.game.based.ui;
using ni.screen;
using ni.time;
using ni.game.gameresources.events;
using ni.game.tutorial;
using ni.game.logic;
using ni.utils.camera;
using ni.utils.math;

using game;
using game.grid;
using helpers;

namespace ui
{
    /// <summary>
    /// Each building popup field points either at one of the cached instances made in onCreated or
    /// at null; showing a popup never creates a new window.
    /// </summary>
    public class LevelMainUIWindow : UIWindowObject
    {
        /// <summary>
        /// Layout file loaded into the top-right status panel by setupPopup0.
        /// </summary>
        public const string PATH_POPUP0 = "Data/Windows/LevelGuiPopup0";
        /// <summary>
        /// Layout file loaded into the top-left task panel by setupPopup1.
        /// </summary>
        public const string PATH_POPUP1 = "Data/Windows/LevelGuiPopup1";
        
        private UIWindowStatusPanel myTopRightPanel;
        private UIWindowTasksObject myTopLeftPanel;
        private LevelBottomPanel myBottomPanel;
        
        /// <summary>
        /// Looked up by child name inside the top-left panel; it can be null, and every later use
        /// checks for that.
        /// </summary>
        private NIProgressbar myTimeProgressbar;
        private Multiline myBar;
        
        /// <summary>
        /// Blinking effect on the bar, created lazily once remaining time falls below 1% of the
        /// level maximum.
        /// </summary>
        private ITween myTimeProgressbarTween;

        /// <summary>
        /// Current HUD visibility; toggleShowUI flips it.
        /// </summary>
        private bool myShowUI = true;

        private LevelObject myLevelObject;

        /// <summary>
        /// Set on every click that passes the lock and suppression checks, even if no popup opens;
        /// handleBuildingBrokenEvent compares against it.
        /// </summary>
        public BuildingObject lastClickedBuilding;

        /// <summary>
        /// Points at myBuildingInfoPopupWithResources, at myBuildingInfoPopupGoafSpecial, or at
        /// null when no info popup is showing.
        /// </summary>
        public BuildingInfoPopup buildingInfoPopup;
        
        private BuildingInfoPopup myBuildingInfoPopupWithResources;
        private BuildingInfoPopup myBuildingInfoPopupGoafSpecial;
        
        /// <summary>
        /// The currently shown cached action popup, or null.
        /// </summary>
        public BuildingActionsPopupBase buildingActionPopup;

        private BuildingActionsPopupBase myBuildingActionPopupBuy;
        private BuildingActionsPopupBase myBuildingActionPopupRepair;
        private BuildingActionsPopupBase myBuildingActionPopupHousing;

        private BuildingActionsPopupBase myBuildingActionPopupRescue;
        private BuildingActionsPopupBase myBuildingActionPopupSpecial;
        private BuildingActionsPopupBase myBuildingActionPopupQuest;
        private BuildingActionsPopupBase myBuildingActionPopupReligion;
        
        /// <summary>
        /// Changed only through setBuildingActionPopupEnabled; when false, a click selects no
        /// action popup.
        /// </summary>
        private bool isBuildingActionPopupEnabled = true;


        //AMULETS
        
        private List<CalcVarBase> myAmuletVars;
        
        /// <summary>
        /// Timer job that closes the amulet tooltip automatically.
        /// </summary>
        private FunctionJob myCancelShowAmuletTooltipJob;  
        /// <summary>
        /// Zero-delay job that builds and shows the amulet tooltip.
        /// </summary>
        private FunctionJob myShowAmuletTooltipJob; 
        
        private AmuletFoundPopup myAmuletTooltip;

        /// <summary>
        /// Handle for the mouse-up listener registered while the amulet tooltip is open.
        /// </summary>
        private IListenerHolder myAmuletClickListener;

        public LevelMainUIWindow()
        {
        }

        protected override void onCreated()
        {
            base.onCreated();

            // On destroy the current popups are hidden. destroyBuildingActionPopup keeps the
            // reference when checkIfCanBeDestroyed refuses, so the remaining popup then has its
            // pending checker cancelled.
            addDestroyHandler(() => {
                destroyBuildingActionPopup();
                destroyBuildingInfoPopup();

                if (buildingActionPopup != null)
                {
                    buildingActionPopup.cancelIfCanBeDestroyedChecker();
                }
            });
            
            // setupPopup1 creates myTopLeftPanel, which the time-bar lookup further down depends
            // on, so it has to run first.
            setupPopup0();        
            setupPopup1();

            myBottomPanel = LevelBottomPanel.createPanel();
            addChild(myBottomPanel);

            // Positioning uses the panel's window size, so it runs after the panel is created and
            // added.
            setPosBottomPanel();

            listenEvents<BuildingHoverEnterEvent>(handleBuildingHoverEnterEvent);
            listenEvents<BuildingHoverLeaveEvent>(handleBuildingHoverLeaveEvent);
            listenEvents<BuildingClickEvent>(handleBuildingClickEvent);
            listenEvents<TriggerCompletedEvent>(handleTriggerCompletedEvent);
            listenEvents<BuildingBrokenEvent>(handleBuildingBrokenEvent);

            // Pausing the game closes the action popup even when checkIfCanBeDestroyed would
            // refuse.
            listenEvents<ActionEvent>(delegate(ActionEvent evt)
			{
				if (evt.ACTION == "PAUSE_GAME")
				{
					forceDestroyBuildingActionPopup();
				}
			});

            //Creating and Caching building action popups.
            myBuildingActionPopupHousing = Core.windowManager.openWindow<BuildingActionsPopupWithResources>("Data/Windows/ActionPopupHousing", WindowType.Form);
            // Each action popup is opened once as a Form window, hidden at once, kept across scene
            // loads and parked. From then on the click handler only calls show and hide on these
            // instances.
            myBuildingActionPopupHousing.hideNow();
            DontDestroyOnLoad(myBuildingActionPopupHousing);
            Core.park(myBuildingActionPopupHousing.transform);

            myBuildingActionPopupRepair = Core.windowManager.openWindow<BuildingActionsPopupNotOwned>("Data/Windows/ActionPopupRepair", WindowType.Form);
            myBuildingActionPopupRepair.hideNow();
            DontDestroyOnLoad(myBuildingActionPopupRepair);
            Core.park(myBuildingActionPopupRepair.transform);

            myBuildingActionPopupBuy = Core.windowManager.openWindow<BuildingActionsPopupNotOwned>("Data/Windows/ActionPopupBuy", WindowType.Form);
            myBuildingActionPopupBuy.hideNow();
            DontDestroyOnLoad(myBuildingActionPopupBuy);
            Core.park(myBuildingActionPopupBuy.transform);

            myBuildingActionPopupRescue = Core.windowManager.openWindow<BuildingActionsPopupNotOwned>("Data/Windows/ActionPopupRescue", WindowType.Form);
            myBuildingActionPopupRescue.hideNow();
            DontDestroyOnLoad(myBuildingActionPopupRescue);
            Core.park(myBuildingActionPopupRescue.transform);

            myBuildingActionPopupSpecial = Core.windowManager.openWindow<BuildingActionsPopupSpecial>("Data/Windows/ActionPopupSpecial", WindowType.Form);
            myBuildingActionPopupSpecial.hideNow();
            DontDestroyOnLoad(myBuildingActionPopupSpecial);
            Core.park(myBuildingActionPopupSpecial.transform);

            myBuildingActionPopupQuest = Core.windowManager.openWindow<BuildingActionsPopupWithResources>("Data/Windows/ActionPopupQuest", WindowType.Form);
            myBuildingActionPopupQuest.hideNow();
            DontDestroyOnLoad(myBuildingActionPopupQuest);
            Core.park(myBuildingActionPopupQuest.transform);

            // The religion popup is a separate instance built from the same window file as the
            // special popup.
            myBuildingActionPopupReligion = Core.windowManager.openWindow<BuildingActionsPopupSpecial>("Data/Windows/ActionPopupSpecial", WindowType.Form);
            myBuildingActionPopupReligion.hideNow();
            DontDestroyOnLoad(myBuildingActionPopupReligion);
            Core.park(myBuildingActionPopupReligion.transform);

            //Creating and Caching Building Info Popup
            myBuildingInfoPopupWithResources = Core.windowManager.openWindow<BuildingInfoPopup>("Data/Windows/BuildingInfoWindow", WindowType.Tooltip);
            myBuildingInfoPopupWithResources.hideNow();
            DontDestroyOnLoad(myBuildingInfoPopupWithResources);
            Core.park(myBuildingInfoPopupWithResources.transform);

            myBuildingInfoPopupGoafSpecial = Core.windowManager.openWindow<BuildingInfoPopupGoafSpecial>("Data/Windows/BuildingInfoWindowGoafSpecial", WindowType.Tooltip);
            myBuildingInfoPopupGoafSpecial.hideNow();
            DontDestroyOnLoad(myBuildingInfoPopupGoafSpecial);
            Core.park(myBuildingInfoPopupGoafSpecial.transform);

            // addGodBox makes the scrolls non-hoverable; this action makes them hoverable again.
            listenEvents<ActionEvent>(delegate(ActionEvent evt)
			{
				if (evt.ACTION == "questionScroll:Away")
				{
					setGodBoxScrollsHoverable(true);
				}
			});            

            //Getting progress bar
            myTimeProgressbar = myTopLeftPanel.getChildByName<NIProgressbar>("timeProgressbar");
            if (myTimeProgressbar != null)
            {
                myBar = myTimeProgressbar.getMyBar();
                // In debug mode, four red markers are drawn over the bar. They sit at the end of
                // part 1, at two points inside part 3, and at the end of parts 1 to 3.
                if (SystemConstants.DebugMode && myBar != null)
                {
                    SpriteObject badLabel = BaseObject.createObject<SpriteObject>(null, true);
                    badLabel.setSprite("Textures/tmp/red_line1", false);
                    myTimeProgressbar.addChild(badLabel);
                    badLabel.transform.localPosition = new Vector3(myBar.transform.localPosition.x + myBar.getPartWidth(1), myBar.transform.localPosition.y, -1f);

                    badLabel = BaseObject.createObject<SpriteObject>(null, true);
                    badLabel.setSprite("Textures/tmp/red_line1", false);
                    myTimeProgressbar.addChild(badLabel);
                    // Part 3 is split in proportion to OneStarTimeRatio, TwoStarsTimeRatio and 1.
                    // If both ratios are 1, the denominator is 3, so this marker sits one third of
                    // the way into part 3 and the next one two thirds in.
                    badLabel.transform.localPosition = new Vector3(myBar.transform.localPosition.x + myBar.getPartWidth(1) + SystemConstants.OneStarTimeRatio * myBar.getPartWidth(3) / (SystemConstants.TwoStarsTimeRatio + SystemConstants.OneStarTimeRatio + 1), myBar.transform.localPosition.y, -1f);

                    badLabel = BaseObject.createObject<SpriteObject>(null, true);
                    badLabel.setSprite("Textures/tmp/red_line1", false);
                    myTimeProgressbar.addChild(badLabel);
                    badLabel.transform.localPosition = new Vector3(myBar.transform.localPosition.x + myBar.getPartWidth(1) + (SystemConstants.OneStarTimeRatio + SystemConstants.TwoStarsTimeRatio) * myBar.getPartWidth(3) / (SystemConstants.TwoStarsTimeRatio + SystemConstants.OneStarTimeRatio + 1), myBar.transform.localPosition.y, -1f);

                    badLabel = BaseObject.createObject<SpriteObject>(null, true);
                    badLabel.setSprite("Textures/tmp/red_line1", false);
                    myTimeProgressbar.addChild(badLabel);
                    badLabel.transform.localPosition = new Vector3(myBar.transform.localPosition.x + myBar.getPartWidth(1) + myBar.getPartWidth(2) + myBar.getPartWidth(3), myBar.transform.localPosition.y, -1f);
                }
            }
        }

        /// <summary>
        /// Runs once per level load, after onCreated. It replaces the god box list, so boxes from
        /// an earlier level are no longer tracked.
        /// </summary>
        public void init()
		{
            myGodBoxesList = new List<UIWindowGodBox>();

            if (myBottomPanel != null)
                myBottomPanel.onLevelLoaded();

            // Clears popups left over from the previous level and writes 1 into the info-popup
            // suppress variable.
            destroyBuildingActionPopup();
            destroyBuildingInfoPopup();
            setBuildingInfoPopupEnabled(true);

            if (myTopRightPanel != null)
            {
                myTopRightPanel.init();
            }
            myLevelObject = LevelObject.getLevelObject();

            // Hides the rows past the level's task count. With 3 tasks and a maximum of 5, rows 3
            // and 4 are hidden.
            for (int i = myLevelObject.getTasksCount(); i < EgyptSourcesConstants.MaxTasksAmount; i++)
            {
                myTopLeftPanel.showTaskText(i, false);
                myTopLeftPanel.showTaskNum(i, false);
                myTopLeftPanel.showCheckbox(i, false);
                myTopLeftPanel.showTaskLine(i, false);
            }

            setTasksText();
            updateTasksInfo();

            if (myLevelObject != null)
            {
                if (myTopLeftPanel != null)
                {
                    myTopLeftPanel.setTextAsIs("levelNum", myLevelObject.getLevelName());
                }
            }

            //AMULETS
            if (myAmuletVars == null)
            {
                // Amulet variables are subscribed only once per window, because myAmuletVars stays
                // set after the first init.
                myAmuletVars = Core.logicManager.getVariables("amulet");
                foreach (CalcVarBase var in myAmuletVars)
                {
                    var.addValueListener(amuletVarListenerHolder);
                }
            }

            // Info popups are turned off while a build place is being chosen, and ClickHoverEvent
            // turns them back on.
            Core.eventRouter.registerListener<ChoosePlaceToBuildCommand>((ChoosePlaceToBuildCommand evt) => {
                setBuildingInfoPopupEnabled(false);
            }, false);

            Core.eventRouter.registerListener<ClickHoverEvent>((ClickHoverEvent evt) => {
                setBuildingInfoPopupEnabled(true);
            }, false);
            
            // When the tutorial fog screen opens, any open building popups are closed.
            listenEvents<TutorialOpenFogScreenEvent>((arg) =>
            {
                hideAllPopups();
            });

            // The bar runs from 0 to the level's maximum time. It is fed the remaining time, so it
            // drains as the level goes on.
            if (myTimeProgressbar != null)
            {
                myTimeProgressbar.setMinValue(0);
                if (myLevelObject != null)
                {
                    myTimeProgressbar.setMaxValue(myLevelObject.getLevelMaxTime());
                }

                if( myBar!=null )
                {
                    myBar.setAlpha(1);
                }
            }

            // Stops the blinking tween from an earlier level before the bar is refreshed.
            if (myTimeProgressbarTween != null)
            {
                myTimeProgressbarTween.destroy();
            }

            // Sets the bar's starting value so it is correct before the first update tick.
            updateTimeProgressbar();
        }
        
        //Amulets
        private void amuletVarListenerHolder(CalcVarBase calcVar, IComparable oldValue, IComparable newValue)
        {
            // Only a positive new value opens the tooltip; zero or negative changes are ignored.
            // The work is queued with zero delay, so it runs from the job processor rather than
            // inside the variable callback.
            if (newValue.asInt() > 0)
            {
                myShowAmuletTooltipJob = Core.jobProcessor.queueJob(0, () => { 
                    myAmuletTooltip = BaseObject.createObject<AmuletFoundPopup>(Type.GetType(typeof(AmuletFoundPopup).ToString()), true);
                   
                    // The amulet name is the variable name without the "global.amulet." prefix. A
                    // variable "global.amulet.X" gives the keys "%amulet_X_found%" and
                    // "%amulet_X_desc%", the icon name X and the profile flags below.
                    string amuletName = calcVar.getName().Replace("global.amulet.", String.Empty);

                    myAmuletTooltip.myPositionOffset = new Vector3(0.29F, -1.33F, -1F);
                    myAmuletTooltip.setup(null);

                    myAmuletTooltip.setText("AmuletFoundText",
                                            "%amulet_" + amuletName + "_found%",
                                            string.Empty);
                    myAmuletTooltip.setText("AmuletDesc",
                                            "%amulet_" + amuletName + "_desc%",
                                            string.Empty);

                    myAmuletTooltip.setAmuletIcon(amuletName);

                    addChild(myAmuletTooltip);

                    string gameplayMode = Core.getCurrentGameplayMode();

                    // Found and blink flags are stored per gameplay mode and amulet, and the
                    // profile is saved at once.
                    Core.userProfile.setBool(gameplayMode + "_FOUND_AMULET_" + amuletName, true);
                    Core.userProfile.setBool(gameplayMode + "_BLINK_AMULET_" + amuletName, true);

                    Core.userProfile.save();

                    // While the tooltip is open, time is paused, info popups are suppressed and
                    // existing popups are hidden. cancelShowAmuletTooltip reverses the pause and
                    // the suppression.
                    TimeManager.setPause(true);

                    setBuildingInfoPopupEnabled(false);

                    hideAllPopups();

                    // Any mouse-up window event closes the tooltip early.
                    myAmuletClickListener = listenEvents<WindowEvent>((arg) =>
                    {
                        if (arg.EventType == WindowEventType.MOUSE_UP)
                        {
                           cancelShowAmuletTooltip();
                        }
                    });
                    
                    // The timer closes the tooltip after TimeToShowAmuletTooltip if no click
                    // closes it first.
                    myCancelShowAmuletTooltipJob = Core.jobProcessor.queueJob(EgyptSourcesConstants.TimeToShowAmuletTooltip, () => { cancelShowAmuletTooltip(); }, "CancelShowAmuletTooltipJob", true, 0);
                }, "ShowAmuletTooltipJob", false, 0);
            }
        }

        /// <summary>
        /// Whichever runs first, the click or the timer, cancels both jobs, destroys the tooltip
        /// and stops the click listener, so the other path does not fire again. Time is unpaused
        /// and info popups are re-enabled no matter what state they were in before.
        /// </summary>
        private void cancelShowAmuletTooltip()
        {
            if (myCancelShowAmuletTooltipJob != null)
            {
               Core.jobProcessor.cancelJob(myCancelShowAmuletTooltipJob);
               myCancelShowAmuletTooltipJob = null;
            }

            if (myShowAmuletTooltipJob != null)
            {
               Core.jobProcessor.cancelJob(myShowAmuletTooltipJob);
               myShowAmuletTooltipJob = null;
            }

            if (myAmuletTooltip != null)
            {
                myAmuletTooltip.destroy();
                myAmuletTooltip = null;
            }

            if (myAmuletClickListener != null)
            {
                myAmuletClickListener.unlisten();
            }

            TimeManager.setPause(false);

            setBuildingInfoPopupEnabled(true);
        }

        /// <summary>
        /// Tasks are refreshed on every update; the time bar only in gameplay modes that have a
        /// timer.
        /// </summary>
        protected override void onUpdateEvent()
        {
            updateTasksInfo();

            if (LogicHelper.isGameplayModeWithTime())
                updateTimeProgressbar();            
        }

        public void toggleShowUI()
        {
            showUI(!myShowUI);
        }

        /// <summary>
        /// Affects the border and the three panels only; building popups and god boxes are left as
        /// they are.
        /// </summary>
        public void showUI(bool isShow)
        {
            myShowUI = isShow;
            if (myBorder != null)
				myBorder.setActive(myShowUI);

            if (myTopRightPanel != null)
            {
                myTopRightPanel.setActive(myShowUI);
            }
            if (myTopLeftPanel != null)
            {
                 myTopLeftPanel.setActive(myShowUI);
            }
            if (myBottomPanel != null)
            {
                myBottomPanel.setActive(myShowUI);
            }
        }

        private void setGodBoxScrollsHoverable(bool isHoverable)
        {
			// Expects init to have created myGodBoxesList.
			for (int i = 0; i < myGodBoxesList.Count; i++)
			{
				myGodBoxesList[i].myQuestionScroll.setHoverable(isHoverable);
			}
        }

        private List<UIWindowGodBox> myGodBoxesList;

        /// <summary>
        /// Box i sits at myGodBoxY0 + i * myGodBoxYStep, so the third box (i = 2) is at 3 + 2 *
        /// -1.3 = 0.4.
        /// </summary>
        private const float myGodBoxY0 = 3; //vertical position of the topmost scroll box
        private const float myGodBoxYStep = -1.3f;

        public void addGodBox(UIWindowGodBox godBox)
        {
            hideAllPopups();

            // The slot comes from the count before the box is added, so the new box takes the next
            // free position below the others.
            godBox.myYPos = myGodBoxY0 + myGodBoxesList.Count * myGodBoxYStep;

            myGodBoxesList.Add(godBox);

            // All scrolls stay non-hoverable until the "questionScroll:Away" action arrives.
            setGodBoxScrollsHoverable(false);

            godBox.flyToRightSide();
        }
        

        public void removeGodBox(UIWindowGodBox godBox)
        {
            // After a removal the remaining boxes are restacked to close the gap. Removing the
            // first of three moves the others to 3 and 1.7.
            myGodBoxesList.Remove(godBox);

            moveGodBoxes();
        }

        public void moveGodBoxes()
        {
			for (int i = 0; i < myGodBoxesList.Count; i++)
			{
                myGodBoxesList[i].move( myGodBoxesList[i].transform.localPosition.SetY( myGodBoxY0 + i * myGodBoxYStep ) );
			}
        }

        private void setupPopup0()
        {
            // Builds the top-right status panel from PATH_POPUP0 and aligns it to the top-right
            // corner of the view.
            myTopRightPanel = Core.windowManager.createAsControl<UIWindowStatusPanel>("statusPanel");
            myTopRightPanel.loadFromFile(PATH_POPUP0);
            addChild(myTopRightPanel);

            setPosPopup0();
        }

        /// <summary>
        /// myBorder is the control that showUI turns on and off.
        /// </summary>
        protected override void setupBorder()
		{
            myBorder = Core.windowManager.createAsControl<UIBorderBase>("levelBorder");
            addChild(myBorder);
            myBorder.loadBorder("border0");
        }
        
        private void setupPopup1()
        {
            // The task panel is created only once; its position is applied again on every call.
            if (myTopLeftPanel == null)
            {
                myTopLeftPanel = Core.windowManager.createAsControl<UIWindowTasksObject>("levelControlPanel");
                myTopLeftPanel.loadFromFile(PATH_POPUP1);
                addChild(myTopLeftPanel);
            }
            setPosPopup1();
        }

        private void updateTimeProgressbar()
        {
            if (myLevelObject != null && myTimeProgressbar != null)
            {
				// The remaining time is the level maximum minus the current "levelTime" logic
				// value.
				float remainingTime = myLevelObject.getLevelMaxTime() - Core.logicManager.getVariable("levelTime").getValue().asFloat();
             
                // The bar still holds the previous value here, so each alpha step fires only on
                // the update where the remaining time crosses its threshold. With a maximum of
                // 600, a 3-star time of 200 and TwoStarsTimeRatio 1, alpha drops to 0.66 when
                // crossing 400 and to 0.33 when crossing 200.
                if (SystemConstants.DebugMode && myBar != null )
                {
                    float prevTime = myTimeProgressbar.getValue();
                    if (prevTime > myTimeProgressbar.getMaxValue() - myLevelObject.getLevel3StarsTime() && remainingTime <= myTimeProgressbar.getMaxValue() - myLevelObject.getLevel3StarsTime())
					{
						myBar.setAlpha (0.66f);
                    }
                    else if (prevTime > myTimeProgressbar.getMaxValue() - myLevelObject.getLevel3StarsTime() - myLevelObject.getLevel3StarsTime() * SystemConstants.TwoStarsTimeRatio && remainingTime <= myTimeProgressbar.getMaxValue() - myLevelObject.getLevel3StarsTime() - myLevelObject.getLevel3StarsTime() * SystemConstants.TwoStarsTimeRatio)
                    {
						myBar.setAlpha (0.33f);
                    }
                }
                
                // Set after the debug checks, because those compare against the old bar value.
                myTimeProgressbar.setValue(remainingTime);

                // Blinking starts below 1% of the maximum; with a maximum of 600 that is under 6
                // seconds left.
                if (myBar != null && remainingTime < 0.01f * myTimeProgressbar.getMaxValue() )
                {
                    if (myTimeProgressbarTween == null)
                    {
                        DisplayObject displayObject = myBar;
                        myTimeProgressbarTween = TweenEngine.addTween(helpers.CityBuilderTweenEffects.blinkingEffect(ref displayObject, 0.5f));
                        
                        // The destroy handler is registered only once, alongside the first
                        // creation of the tween.
                        addDestroyHandler(() => {
                            myTimeProgressbarTween.destroy();
                        });
                    }
                    else
                    {
                        // A finished blink is rewound and re-added, so the bar keeps blinking
                        // while time stays under the threshold.
                        if (myTimeProgressbarTween.isCompleted())
                        {
                            myTimeProgressbarTween.rewind();
                            TweenEngine.addTween(myTimeProgressbarTween);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Writes each task's name and total once; updateTasksInfo then refreshes only the progress
        /// text and checkmarks.
        /// </summary>
        private void setTasksText()
        {
            if (myLevelObject != null)
            {
                if (myTopLeftPanel != null)
                {
                    for (int i = 0; i < myLevelObject.getTasksCount(); i++)
                    {
                        myTopLeftPanel.setTaskText(i, myLevelObject.getTaskName(i), myLevelObject.getTaskTotalValue(i));
                    }
                }
            }
        }

        private void updateTasksInfo()
        {
            if (myLevelObject != null)
            {
                if (myTopLeftPanel != null)
                {
                    float totalValue;
                    float currentValue;

                    for (int i = 0; i < myLevelObject.getTasksCount(); i++)
                    {
                        totalValue = 0;
                        // Values that cannot be parsed stay 0. A total that is 0 or unparsable
                        // makes the task count as done, because currentValue >= 0 is then true.
                        Single.TryParse(myLevelObject.getTaskTotalValue(i), out totalValue);

                        currentValue = 0;
                        Single.TryParse(myLevelObject.getTaskCurrentValue(i), out currentValue);

                        // Totals above 99 are shown as a whole percent capped at 100, truncated
                        // toward zero: 150 of 200 gives "75%" and 199 of 200 gives "99%". Smaller
                        // totals are shown as the raw strings, such as "3/5".
                        if (totalValue > 99)
                        {
                            int fraction = (int)(currentValue * 100 / totalValue);
                            if (fraction > 100)
                            {
                                fraction = 100;
                            }
                            myTopLeftPanel.setTaskNumText(i, fraction.ToString() + "%");
                        }
                        else
                            myTopLeftPanel.setTaskNumText(i, myLevelObject.getTaskCurrentValue(i) + "/" + myLevelObject.getTaskTotalValue(i));

                        if (currentValue >= totalValue)
                        {
                            myTopLeftPanel.setTaskCheckBoxState(i, true);
                            myTopLeftPanel.showTaskLine(i, true);
                        }
                        else
                        {
                            myTopLeftPanel.setTaskCheckBoxState(i, false);
                            myTopLeftPanel.showTaskLine(i, false);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The panel's center is half its width left of the camera's max X, so its right edge meets
        /// the view edge; it hangs down from the top edge. Both coordinates pass through
        /// truncate2digits.
        /// </summary>
        private void setPosPopup0()
        {
            if (myTopRightPanel != null)
            {
                Vector2 size = myTopRightPanel.getWindowSize();

                Vector3 pos = CameraUtils.getRightTopPoint();

                myTopRightPanel.gameObject.transform.localPosition = new Vector3(NIMathUtils.truncate2digits(CameraUtils.getMaxX() - size.x / 2), NIMathUtils.truncate2digits(pos.y - size.y / 2), myTopRightPanel.gameObject.transform.localPosition.z);
            }
        }

        /// <summary>
        /// Mirrors setPosPopup0 on the left side: min X plus half the width, under the same top
        /// edge.
        /// </summary>
        private void setPosPopup1()
        {
            if (myTopLeftPanel != null)
            {
                Vector2 size = myTopLeftPanel.getWindowSize();
                
                Vector3 pos = CameraUtils.getRightTopPoint();

                myTopLeftPanel.gameObject.transform.localPosition = new Vector3(NIMathUtils.truncate2digits(CameraUtils.getMinX() + size.x / 2), NIMathUtils.truncate2digits(pos.y - size.y / 2), myTopLeftPanel.gameObject.transform.localPosition.z);
            }
        }

        private void setPosBottomPanel()
        {
            if (myBottomPanel != null)
            {
                Vector2 size = myBottomPanel.getWindowSize();
                
                Vector3 pos = CameraUtils.getLeftBottomPoint();
                
                // The sum of min X and max X is truncated before halving, which centers the panel
                // horizontally; its bottom edge sits on the view's bottom edge.
                myBottomPanel.gameObject.transform.localPosition = new Vector3(NIMathUtils.truncate2digits(CameraUtils.getMinX() + CameraUtils.getMaxX()) / 2, NIMathUtils.truncate2digits(pos.y + size.y / 2), myBottomPanel.gameObject.transform.localPosition.z);
            }
        }        

        /// <summary>
        /// All three panels are re-anchored to the new camera bounds.
        /// </summary>
        protected override void onChangeScreenSize(ChangeScreenSizeEvent evt)
        {
            base.onChangeScreenSize(evt);
            setPosPopup0();
            setPosPopup1();
            setPosBottomPanel();
        }
        
        /// <summary>
        /// Places a popup beside a building, inside fixed vertical limits from -3.5 to 4.
        /// </summary>
        private Vector2 getPopupPosition(BuildingObject build, Vector2 popupSize)
        {
            var arenaBottomY = -3.5f;
			var arenaTopY = 4f;

            // The default side is to the right of the building, offset by its width.
            Vector2 ret = helpers.CityBuilderHelper.getCellPosition(build.getCellIndex(), build.getBuildingInfo().myWidth, 0);
            
            // If the popup plus a 0.5 margin would pass the camera's right edge, it is moved to
            // the building's left side, using the building's length instead.
            if (ret.x + EgyptSourcesConstants.BuildingActionPopupOffsetX + popupSize.x + 0.5f > CameraUtils.getMaxX())
            {
                ret = helpers.CityBuilderHelper.getCellPosition(build.getCellIndex(), 0, -build.getBuildingInfo().myLength);
                ret.x = ret.x - (EgyptSourcesConstants.BuildingActionPopupOffsetX + popupSize.x / 2);
            }
            else
            {
                ret.x += EgyptSourcesConstants.BuildingActionPopupOffsetX + popupSize.x / 2;
            }

            // The popup is clamped vertically with an extra OffsetY margin. With a popup height of
            // 2 and y = 3.5, the top would be 4.5, which is above 4, so y becomes 4 - (1 +
            // OffsetY).
            if (ret.y + popupSize.y / 2 > arenaTopY)
            {
                ret.y = arenaTopY - (popupSize.y / 2 + EgyptSourcesConstants.BuildingActionPopupOffsetY);
            }
            else if (ret.y - popupSize.y / 2 < arenaBottomY)
            {
                ret.y = arenaBottomY + (popupSize.y / 2 + EgyptSourcesConstants.BuildingActionPopupOffsetY);
            }

            return ret;
        }

        /// <summary>
        /// Closes the action popup only when the popup agrees it can go. Otherwise the reference is
        /// kept and the popup stays visible. Cached popups are hidden, never destroyed.
        /// </summary>
        private void destroyBuildingActionPopup()
        {
            if (buildingActionPopup != null && buildingActionPopup.checkIfCanBeDestroyed())
            {
                buildingActionPopup.cancelDestroyPopupByTimerJob();
                buildingActionPopup.hide();
                buildingActionPopup = null;
            }
        }

        /// <summary>
        /// Same as destroyBuildingActionPopup but skips the checkIfCanBeDestroyed test and cancels
        /// the popup's pending checker first.
        /// </summary>
        private void forceDestroyBuildingActionPopup()
        {
            if (buildingActionPopup != null)
            {
                buildingActionPopup.cancelIfCanBeDestroyedChecker();
                buildingActionPopup.cancelDestroyPopupByTimerJob();
                buildingActionPopup.hide();
                buildingActionPopup = null;
            }
        }

        /// <summary>
        /// The cached instance is only hidden; it is shown again on the next hover.
        /// </summary>
        private void destroyBuildingInfoPopup()
        {
            if (buildingInfoPopup != null)
            {
                buildingInfoPopup.hide ();
                buildingInfoPopup = null;
            }
        }

        /// <summary>
        /// Turning this off also closes the current action popup, subject to its destroy check.
        /// </summary>
        private void setBuildingActionPopupEnabled(bool isEnabled)
        {
            this.isBuildingActionPopupEnabled = isEnabled;
            if (!isEnabled)
            {
                destroyBuildingActionPopup();
            }
        }

        public void hideAllPopups()
        {
            destroyBuildingActionPopup();
            destroyBuildingInfoPopup();
        }

        /// <summary>
        /// Info popups are enabled when the variable does not exist or is exactly 1; any other
        /// value suppresses them.
        /// </summary>
        public bool isBuildingInfoPopupEnabled()
        {
            CalcVarBase suppressVar = Core.logicManager.getVariable("ui.level.suppress.buildinginfopopup");
            return (suppressVar == null || suppressVar.getValue().asFloat() == 1F);
        }

        public void setBuildingInfoPopupEnabled(bool isEnabled)
        {
            // Writes 1 to enable or 0 to suppress, matching the test in
            // isBuildingInfoPopupEnabled.
            Core.logicManager.getVariable("ui.level.suppress.buildinginfopopup").setValue(isEnabled ? 1F : 0F);
            if (!isEnabled)
            {
                destroyBuildingInfoPopup();
            }
        }

        /// <summary>
        /// Closes popups when the broken building is the last one clicked or the one whose info
        /// popup is showing.
        /// </summary>
        public void handleBuildingBrokenEvent(BuildingBrokenEvent ev)
        {
            if (lastClickedBuilding == ev.myBuilding || (buildingInfoPopup != null && buildingInfoPopup.myBuilding == ev.myBuilding))
            {
                hideAllPopups();
            }
        }

        public void handleBuildingClickEvent(BuildingClickEvent evt)
        {
            // A visible popup that reports a lock blocks the click entirely, and the error is
            // logged.
            if (buildingActionPopup != null && buildingActionPopup.isActiveDeeply())
            {
                if (buildingActionPopup.checkIfLocked())
                {
                    Debug.LogError("POPUP LOCKED");
                    return;
                }
            }

			CalcVarBase suppressVar = Core.logicManager.getVariable("ui.level.suppress.buildingpopup");
			
			// Unlike the info-popup variable, here the value 1 means suppressed.
			if (suppressVar.getValue().asFloat() == 1F)
			{
                return;
            }
            
            destroyBuildingActionPopup();
            destroyBuildingInfoPopup();

            // Stored even when no popup will open, such as for buildings under construction or a
            // null building.
            lastClickedBuilding = evt.myBuilding;

            #region SBuilding Action popup CODE

            // The building's state is checked before its group: not owned gives Buy, then broken
            // gives Repair, then occupied gives Rescue. Only otherwise does the group decide, and
            // groups not listed get no action popup.
            if (isBuildingActionPopupEnabled && evt.myBuilding != null && false == evt.myBuilding.isUnderConstruction() && false == evt.myBuilding.isSellingOrBuying())
            {
                if (false == lastClickedBuilding.isOwned())
                {
                    buildingActionPopup = myBuildingActionPopupBuy;
                    buildingActionPopup.show();
                }
                else if (lastClickedBuilding.isBroken())
                {
                    buildingActionPopup = myBuildingActionPopupRepair;
                    buildingActionPopup.show();
                }
                else if (lastClickedBuilding.isOccupied())
                {
                    buildingActionPopup = myBuildingActionPopupRescue;
                    buildingActionPopup.show();
                }
                else
                {
                    switch (evt.myBuilding.getBuildingInfo().myGroup)
                    {
                        case EgyptBuildingGroups.Enum.housing:
                            buildingActionPopup = myBuildingActionPopupHousing;
                            buildingActionPopup.show();
                            break;
                        case EgyptBuildingGroups.Enum.special:
                            buildingActionPopup = myBuildingActionPopupSpecial;
                            buildingActionPopup.show();
                            break;
                        case EgyptBuildingGroups.Enum.quest:
                            buildingActionPopup = myBuildingActionPopupQuest;
                            buildingActionPopup.show();
                            break;
                        case EgyptBuildingGroups.Enum.religion:
                            buildingActionPopup = myBuildingActionPopupReligion;
                            buildingActionPopup.show();
                            break;
                        default:
                            break;
                    }
                }
            }
                        
            if (buildingActionPopup != null)
            {
                // The position is computed from the chosen popup's own size, and the popup's
                // current z is kept.
                Vector2 vec = getPopupPosition(evt.myBuilding, buildingActionPopup.getWindowSize());
                buildingActionPopup.moveTo(new Vector3(vec.x, vec.y, buildingActionPopup.gameObject.transform.localPosition.z));

                // Button states are refreshed after moving, for the building just clicked.
                buildingActionPopup.updateButtonsStates();
            }
            #endregion
        }

        

        public void handleBuildingHoverLeaveEvent(BuildingHoverLeaveEvent evt)
        {
            // Leaving a building closes only the info popup; the action popup stays.
            destroyBuildingInfoPopup();
        }

        public void handleBuildingHoverEnterEvent(BuildingHoverEnterEvent evt)
        {
            // Entering a building also tries to close the action popup, subject to its destroy
            // check.
            destroyBuildingActionPopup();
            destroyBuildingInfoPopup();

            if (isBuildingInfoPopupEnabled() && evt.myBuilding != null && false == evt.myBuilding.isUnderConstruction() && false == evt.myBuilding.isSellingOrBuying())
            {
                // goaf_special and quest buildings share one info popup; all other groups use the
                // resource popup.
                switch (evt.myBuilding.getBuildingInfo().myGroup)
                {
                    case EgyptBuildingGroups.Enum.goaf_special:
                        buildingInfoPopup = myBuildingInfoPopupGoafSpecial;
                        break;
                    case EgyptBuildingGroups.Enum.quest:
                        buildingInfoPopup = myBuildingInfoPopupGoafSpecial;
                        break;
                    default:
                        buildingInfoPopup = myBuildingInfoPopupWithResources;
                        break;
                }

				// The building is assigned before show so the popup displays that building's data.
				buildingInfoPopup.myBuilding = evt.myBuilding;
                buildingInfoPopup.show();            
            }
        }

        public void handleTriggerCompletedEvent(TriggerCompletedEvent action)
        {
            // Only "levelCompleted" is handled: it closes popups and any bottom-panel tooltips.
            switch (action.TRIGGER_ACTION)
            {
                case "levelCompleted":
                    hideAllPopups();
                    if (myBottomPanel != null)
                    {
                        myBottomPanel.cancelShowAllTooltips();
                    }
                    break;
            }
        }


    }
}

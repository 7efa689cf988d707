/*
 * Runs the game's lifecycle on top of BaseBootManager. Start registers the game modes, wires every
 * long-lived event listener through initGameLogic and adds the AI brain system; Update then
 * advances the level timer and watches for a sustained low frame rate. A level starts in
 * playLevel, passes through loadAndRunBriefing (an optional briefing scene) to the level manager,
 * and onLevelLoadedHandler plays the foreword comics and briefing before it turns on gameplay and
 * spawns ambient units. A "levelCompleted" trigger writes stars, coins and best time to the user
 * profile, runs fireworks and celebrating walkers, then plays the afterword and opens the win
 * popup. UI commands arrive as ActionEvent strings routed through one switch, and static fields
 * share the HUD, buildings manager, templates and exchangers.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.IO;

using ni.core;
using ni.events;
using ni.@async;
using ni.game.based;
using ni.game.based.flash;
using ni.game.based.ui;
using ni.game.tutorial;
using ni.game.briefings;
using ni.game.logic;
using ni.game.gameresources.events;
using ni.game.achievements;
using ni.manuscript;
using ni.serialization;
using ni.time;
using ni.tween;
using ni.ui;
using ni.ui.tooltip;
using ni.user;
using ni.utils.calc;
using ni.utils.debug;
using ni.utils.file;
using ni.utils.log;
using ni.utils.log.ui;
using ni.utils.math;
using ni.utils.str;

using game.grid;
using game.features;
using game.ee.systems;
using game.ai;
using game.manuscript;

using ni.ai.b3;
using helpers;
using app.egypt;

using ui;
using ui.extra;

using game;
using egypt;
using ni;

namespace app
{
    /// <summary>
    /// Per-level state is set up in onLevelLoadedHandler and torn down by the LevelUnLoadedEvent
    /// listener. The HUD window and the achievement popup are created once in initGameLogic and
    /// reused across levels.
    /// </summary>
    public class EgyptBootManager : BaseBootManager
    {      
        /// <summary>
        /// Created once at the end of initGameLogic. Each level load adds it to the window manager
        /// as the HUD, and each unload removes it and reparents it under this object, so the same
        /// instance survives between levels.
        /// </summary>
        public static LevelMainUIWindow myLevelMainUIWindow;
        /// <summary>
        /// Filled by onProcessDataModel with one entry per name from EgyptExchangersNames. Entries
        /// are only appended, so every call adds another full set.
        /// </summary>
        public static List<game.ResourceExchangers> myResourceExchangersList = new List<game.ResourceExchangers>();
        /// <summary>
        /// Built by prepareBuildingsInformation and null until then. getBuildingInfoByName and
        /// getBuildingTemplateByName index it directly, so they need initGameLogic to have run
        /// first.
        /// </summary>
        private static List<BuildingTemplate> myBuildingTemplates;
        
        /// <summary>
        /// True while a level comic plays and Escape may skip it. Both the completion listener and
        /// the skip path clear it, which also makes a leftover key listener ignore Escape.
        /// </summary>
        public static bool comicsListenEscape = false;
        /// <summary>
        /// Only used in debug builds with cheats on. It makes a repeated levelCompleted trigger on
        /// the same level return early, and onLevelLoadedHandler clears it for the next level.
        /// </summary>
        private bool isLevelFireworkStarted = false;
        
        /// <summary>
        /// Handle of the single Escape listener for comics. startComics unregisters the previous
        /// handle before it registers a new one, so no more than one such listener stays live.
        /// </summary>
        public static IListenerHolder listenEscForComics = null;

        /// <summary>
        /// Lets the level's Escape key open the pause box. It is set when gameplay starts and
        /// cleared on pause, completion and unload, so each Escape opens the box only once until
        /// gameplay re-arms it.
        /// </summary>
        public static bool bListenEscape = false;
        /// <summary>
        /// When true, the first click on an accessible level unpauses time in processShortcuts. It
        /// is armed when gameplay starts.
        /// </summary>
        private bool myWaitForFirstClick = true;
        
        /// <summary>
        /// Created once in initGameLogic and kept hidden until an achievement fires. The two jobs
        /// below are stored so that a newer achievement can cancel a pending show or hide from an
        /// older one.
        /// </summary>
        private AchieveFoundPopup myAchieveTooltip;
        private FunctionJob myShowAchieveTooltipJob = null;
        private FunctionJob myCancelShowAchieveTooltipJob = null;
        /// <summary>
        /// Level number written at gameplay start in prepareUnitsAfterLoadingLevel and read back
        /// through getLastLoadedLevelNum.
        /// </summary>
        private static int myLastLoadedLevelNum;

        private SpriteObject bird;
        private Briefing currentBriefing;
        private FlashMovieClip comics;
        /// <summary>
        /// Created in initGameLogic. It is init-ed on each level load and reset on each unload.
        /// getBuildingsManager exposes it statically to the spawning jobs and the completion
        /// handler.
        /// </summary>
        private static BuildingsManager myBuildingsManager;
        /// <summary>
        /// Rebuilt from the level's Config/Islands file by the crocodile and fish jobs, and set to
        /// null when that file yields no serializer. The spawned swimmers keep a reference to it.
        /// </summary>
        private IslandsManager myIslandsManager;
        
        /// <summary>
        /// Added to the entity engine in Start. Its processing is switched on at gameplay start and
        /// off on completion and on unload, always together with Person.myMoveSystem.
        /// </summary>
        private BrainSystem myBrainSystem = 
            new BrainSystem();
        
        public EgyptBootManager() 
        {
        }
        
        /// <summary>
        /// Sets quality level 0, with Unity's second argument applying expensive changes at once.
        /// Start calls this after initGameLogic.
        /// </summary>
        public void initGUI()
        {
            QualitySettings.SetQualityLevel(0, true);
        }

        void spawnBird()
        {
            // Called at gameplay start when secondary characters are enabled. The unload listener
            // destroys the bird and nulls this field, so each level holds at most one bird.
            bird = BaseObject.createObject<BirdUnit>(null, true);

            bird.transform.localPosition = new Vector3(-12f, -8f, 0f);
            bird.transform.localScale = new Vector3(0.4f, 0.4f, 0.4f);
        }

        public static BuildingsManager getBuildingsManager()
        {
            return myBuildingsManager;
        }
        
        /// <summary>
        /// Picks the afterword when isFinal is true and the foreword otherwise. If the level has no
        /// briefing for that stage, completed runs at once. Otherwise it runs from the briefing's
        /// hook, so the caller's chain always continues.
        /// </summary>
        private void processBriefing(LevelObject levelObject, bool isFinal, JobDelegate completed)
        {
            if (isFinal)
            {
                currentBriefing = levelObject.getAfterword();
            }
            else
            {
                currentBriefing = levelObject.getForeword();
            }

            if (currentBriefing != null)
            {
                levelObject.setActive(true);
                
                // The level is activated only briefly. After 50 ms this job turns off the
                // briefing's offscreen camera and deactivates the level again, so the briefing
                // plays over a stopped level.
                Core.jobProcessor.queueJob(50, delegate 
                {
                    Transform cameraTextureTransform = BaseObject.findChildByNameDeep(null,
                        "BriefingCameraTexture");

                    OffscreenCameraTexture briefingCameraTexture =
                        cameraTextureTransform.GetComponent<OffscreenCameraTexture>();

                    if (briefingCameraTexture != null)
                    {
                        briefingCameraTexture.getCamera().enabled = false;
                    }
                    else
                    {
                        Debug.LogError("CANNOT FIND CAMERA");
                    }

                    levelObject.setActive(false);
                }, "stop level");
                                
                // The hook is attached before start so it is in place however quickly the briefing
                // finishes.
                currentBriefing.addHandler(new HookHandler(delegate { completed.Invoke(); }));
                currentBriefing.start();
            }
            else
            {
                completed.Invoke();
            }
        }
        
        /// <summary>
        /// Builds the comic script name from a mode prefix, an optional "FINAL_" and the suffix. In
        /// extra mode, the final comic of level 7 is "EXTRA_LEVEL_COMICS_FINAL_7". If comics are
        /// off or no such script exists, completed runs at once.
        /// </summary>
        public static void startComics(LevelObject levelObject, string suffics, bool isFinal, JobDelegate completed)
        {
            // play comics
            if (SystemConstants.ShowComics)    
            {            
                string comicsFileName = LogicHelper.isExtraMode() ? "EXTRA_LEVEL_COMICS_" : "LEVEL_COMICS_";

                if (isFinal)
                {
                    comicsFileName += "FINAL_";
                }
                
                comicsFileName += suffics;
                
                Manuscript comicsManuscript = ManuscriptEngine.getScript(comicsFileName);

                if (comicsManuscript != null)
                {
                    // After 50 ms the level, if one was given, is deactivated so gameplay stays
                    // stopped behind the comic.
                    Core.jobProcessor.queueJob(50, delegate 
                    {
                        if (levelObject != null)
                        {
                            levelObject.setActive(false);
                        }
                    }, "stop level");
                    
                    comicsManuscript.setAutorun(true);
                    ManuscriptEngine.addScript(comicsManuscript);                   

                    // Normal end of the comic: Escape skipping is disabled, the key listener is
                    // released and the caller continues.
                    comicsManuscript.addCompletedListener(delegate 
                    { 
                        comicsListenEscape = false;

                        if (listenEscForComics != null)
                        {
                            listenEscForComics.unlisten();
                        }
                        
                        completed.Invoke();
                    });
                    
                    // The flag is raised before the listener is registered, so the first Escape
                    // after the comic starts already counts.
                    comicsListenEscape = true;
                    
                    if (listenEscForComics != null)
                    {                      
                        listenEscForComics.unlisten();
                    }                    
                    
                    listenEscForComics = Core.eventRouter.registerListener<KeyDownEvent>(
                        delegate(KeyDownEvent evt) 
                    { 
                        // Skipping works only when a "COMICS_CLEANUP" script exists; without one,
                        // Escape does nothing here. The completion listener is detached before
                        // endOfScript, so only the direct call below runs completed.
                        if (evt.myKeyCode == KeyCode.Escape && comicsListenEscape) 
                        {
                            Manuscript comicsCleanupManuscript = 
                                ManuscriptEngine.getScript("COMICS_CLEANUP");
                            
                            if (comicsCleanupManuscript != null)
                            {                                
                                comicsListenEscape = false;

                                comicsManuscript.removeCompletedListener();                                
                                comicsManuscript.endOfScript();                                                                                                                            
                                
                                comicsCleanupManuscript.setAutorun(true);
                                ManuscriptEngine.addScript(comicsCleanupManuscript);
                                
                                completed.Invoke();
                            }
                        } // if escape
                    }, false);
                    
                    // Returning here stops the fallback completed call below, which is only for
                    // the case where no comic is played.
                    return;
                }
            }

            completed.Invoke(); // comics not exists or comics turned off by system constant        
        }
        
        /// <summary>
        /// Passes the level number without padding, so level 7 looks for "LEVEL_COMICS_7", or
        /// "LEVEL_COMICS_FINAL_7" when final.
        /// </summary>
        private void processComics(LevelObject levelObject, bool isFinal, JobDelegate completed)
        {
            startComics(levelObject, "" + levelObject.getLevelNum(), 
                    isFinal, completed);
        }
        
        /// <summary>
        /// Both the placeholder level built in loadAndRunBriefing and the real level in
        /// onLevelLoadedHandler use this. That is why comics and briefing can appear before loading
        /// and again after it.
        /// </summary>
        private void processForeword(LevelObject levelObject, JobDelegate completed)
        {
            /*
                1) Play comics
                2) Play briefing
            */
            
            processComics(levelObject, false, 
                delegate 
                { 
                    processBriefing(levelObject, false, 
                        delegate { completed.Invoke(); }); 
                });
        }
        
        /// <summary>
        /// Only loadAndRunBriefing calls this, with isFinal true, after a level is completed. The
        /// briefing here is the afterword.
        /// </summary>
        private void processAfterword(LevelObject levelObject, JobDelegate completed)
        {   
            /*
                1) Play briefing
                2) Play comics
            */
            
            processBriefing(levelObject, true, 
                delegate 
                { 
                    processComics(levelObject, true, 
                        delegate { completed.Invoke(); }); 
                });
        }
        
        /// <summary>
        /// Both main-menu paths share one fabrique type, and so do both splash paths. Windows at
        /// these paths can only be opened after this registration.
        /// </summary>
        private void registerWindowFabriques()
        {
            Core.windowManager.registerWindowFabrique("Data/Windows/MessageGodBox",
                new MessageGodBoxFabrique());
            
            Core.windowManager.registerWindowFabrique("Data/Windows/mainMenu", 
                new MainMenuWindowFabrique());
            Core.windowManager.registerWindowFabrique("Data/Windows/mainMenuStandard", 
                    new MainMenuWindowFabrique());
            Core.windowManager.registerWindowFabrique("Data/Windows/splash", 
                new SplashWindowFabric());
            Core.windowManager.registerWindowFabrique("Data/Windows/splash2", 
                new SplashWindowFabric());
        }
        
        /// <summary>
        /// Start calls this once, so every listener here stays for the whole run. Templates are
        /// prepared and the HUD is created at the end, once the listeners that use them exist.
        /// </summary>
        public void initGameLogic()
        {
            EgyptAI.initAI();
            registerWindowFabriques();

            // init manuscripts extensions  
            GAFManuscriptExtension.init();
            
            CitybuilderManuscriptExtension.init();

            // units init
            EgyptUnitsManager.initializeUnits();

            myBuildingsManager = new BuildingsManager();

            // listen for level:setactive event
            Core.eventRouter.registerListener<LevelSetActiveEvent>(
                delegate(LevelSetActiveEvent evt)
                {
                    // Each time a level becomes active, every building's z-order is refixed
                    // against the grid and sorting layers.
                    if (evt.isActive)
                    {
                        BuildingObject[] buildings = evt.levelObject.GetComponentsInChildren<BuildingObject>();

                        foreach (BuildingObject buildingObject in buildings)
                        {
                            LevelManager.fixZOrderOnGridlayerAndSortingLayer(buildingObject);
                        }
                    }
                }
                , false);

            // listen for LevelUnLoadedEvent
            Core.eventRouter.registerListener<LevelUnLoadedEvent>(
                // Unloaded Level
                delegate (LevelUnLoadedEvent evt)
                {
                    // Teardown mirrors gameplay start: AI and movement stop first, so units halt
                    // before they are returned and the buildings are reset.
                    myBrainSystem.setProcessing(false);
                    Person.myMoveSystem.setProcessing(false);

                    bListenEscape = false;

                    // remove from windows manager
                    Core.windowManager.removeWindow(myLevelMainUIWindow);
                    myLevelMainUIWindow.setActive(false);
                    // Reparenting under this object keeps the HUD alive and hidden until the next
                    // level adds it again.
                    myLevelMainUIWindow.transform.parent = transform;

                    TutorialManager.removeAllObjects();

                    // This cancels every job on the gameplay processor, including the repeating
                    // ambient spawners queued in prepareUnitsAfterLoadingLevel.
                    Core.gameplayProcessor.cancelAllJobs();
                    myBuildingsManager.reset();
                    EgyptUnitsManager.returnAllocatedUnits();
                    if (bird != null)
                    {
                        bird.destroy();
                        bird = null;
                    }
                }, false);

            Core.eventRouter.registerListener<SetGameplayModeEvent>(onSetGameplayModeHandler, false);
            Core.eventRouter.registerListener<ChangePlayerEvent>(onChangePlayerHandler, false);

            // listen for UIWindowLoadedEvent
            Core.eventRouter.registerListener<UIWindowLoadedEvent>(
                delegate(UIWindowLoadedEvent evt)
                {
                    // Every loaded window gets an unshading tween. Only the two main-menu paths
                    // also get click sounds, the profile load and the fade.
                    Core.levelManager.createUnshadingTween();
                    
                    if (evt.windowObject.getForeword() != null)
                    {

                    }
                    
                    if (evt.windowPath == "Data/Windows/mainMenu" 
                        || evt.windowPath == "Data/Windows/mainMenuStandard")
                    {
                        onMainMenuLoaded(evt.windowObject);
                        Core.levelManager.fadingOn();
                    }
                }
                , false);

            // listen for LevelLoadedEvent
            Core.eventRouter.registerListener<ni.game.based.LevelLoadedEvent>(
                onLevelLoadedHandler, false);

            // Init Tooltip
            myAchieveTooltip =
                Core.windowManager.openWindow<AchieveFoundPopup>("Data/Windows/AchieveFoundPopup", WindowType.SystemTop);
            // Placed with a fixed offset and hidden. DontDestroyOnLoad keeps it across Unity scene
            // loads so the same popup serves every level.
            myAchieveTooltip.myPositionOffset = new Vector3(0.29f,
                EgyptSourcesConstants.AchieveTooltipOffsetY, -1);
            myAchieveTooltip.hideNow();
            DontDestroyOnLoad(myAchieveTooltip);
            Core.park(myAchieveTooltip.transform);

            // Declared outside the listener so the 10-second job can deactivate the rocket created
            // when the level completed.
            PrefabObject rocket = null;

            // Init Achieves       
            Core.eventRouter.registerListener<TriggerCompletedEvent>(
                delegate (TriggerCompletedEvent action)
                {
                    // "levelCompleted" ends the level and starts the celebration.
                    // "achieveCompleted" shows the achievement popup. Other trigger actions are
                    // ignored.
                    switch (action.TRIGGER_ACTION)
                    {
                        case "levelCompleted":
                            FogScreen fogScreen = Core.windowManager.openWindow<FogScreen>("Data/Windows/FogScreen", WindowType.Popup);
                            // The afterword and its comics, opened above it in the modal layer, take clicks past its collider.
                            Core.windowManager.addColliderToIgnoreList(fogScreen.getHoverCollider());
                            // The fog window's sprite is removed here; later the stored hover
                            // collider is used to restore clicks.
                            SpriteObject fogSprite = fogScreen.getChildByName<SpriteObject>("FogSprite");
                            fogSprite.removeSprite();

                            // In debug builds with cheats on, a second completion on the same
                            // level returns before anything is recorded.
                            if (SystemConstants.DebugMode && SystemConstants.CheatMode)
                            {
                                if (isLevelFireworkStarted)
                                {
                                    return;
                                }
                                else
                                {
                                    isLevelFireworkStarted = true;
                                }
                            }
                            if (myLevelMainUIWindow != null)
                            {
                                myLevelMainUIWindow.hideAllPopups();
                            }
                            bListenEscape = false;
                        
                            LevelObject levelObject = LevelObject.getLevelObject();
                            Guard.NullLocalVariable(levelObject, "levelObject");
                            // The level is marked completed before the destroy handler can run, so
                            // that handler skips its own AchieveManager.save after the explicit
                            // save here.
                            levelObject.setCompleted(true);
                            
                            // Time is paused for the whole celebration. The fireworks and walker
                            // jobs are on jobProcessor, not gameplayProcessor.
                            TimeManager.setPause(true);
                            
                            AchieveManager.stopListen();
                            AchieveManager.save();

                            rocket = BaseObject.createObject<PrefabObject>(null, true);
                            rocket.setFromResource("Prefabs/Rocket");
                            rocket.transform.position = new Vector3(0, -5, 510);

                            // Two overlapping volleys. With delays 0 and 3000, the sounds play at
                            // 500, 2000, 2750 and 3000 ms, then at 3500, 5000, 5750 and 6000 ms.
                            playFireworksSound(0);
                            playFireworksSound(3000);

                            // Stays 0 in gameplay modes without time, which makes levelTime below
                            // the 3-star time for any positive threshold.
                            int levelTime = 0;
                            int levelNum = levelObject.getLevelNum();
                            
                            // Statistics and profile updates happen only for a non-negative level
                            // number.
                            if (levelNum >= 0)
                            {
                                string prefix = LogicHelper.isExtraMode() ? "EXTRA_" : string.Empty;
                                string mode;

                                if (LogicHelper.isGameplayModeWithTime())
                                {
                                    levelTime =
                                        TypeConvert.asInt(Core.logicManager.getVariable("levelTime").getValue());
                                }

                                Debug.Log("levelTime: " +
                                    TypeConvert.asInt(Core.logicManager.getVariable("levelTime").getValue()));

                                Core.logicManager.setVariableValue("lastLevelTime", levelTime);
                                Core.logicManager.setVariableValue("lastLevelGold", 
                                    TypeConvert.asInt(Core.logicManager.getVariable("gold").getValue()));
                                Core.logicManager.setVariableValue("lastLevelPeople", 
                                    TypeConvert.asInt(Core.logicManager.getVariable("people").getValue()));
                                Core.logicManager.setVariableValue("lastLevelFavor", 
                                    TypeConvert.asInt(Core.logicManager.getVariable("favor").getValue()));

                                int stars = 0;

                                // levelTime is in milliseconds. With 3-star time T, the star bands
                                // are under T, under (TwoStarsTimeRatio+1)·T, and under
                                // (OneStarTimeRatio+TwoStarsTimeRatio+1)·T; anything else is 0
                                // stars. For example, if T were 300000 and the ratios 0.5 and 1,
                                // the bands end at 300000, 450000 and 750000.
                                if (levelTime < levelObject.getLevel3StarsTime())
                                {
                                    stars = 3;
                                }
                                else if (levelTime < (SystemConstants.TwoStarsTimeRatio + 1) * levelObject.getLevel3StarsTime())
                                {
                                    stars = 2;
                                }
                                else if (levelTime < (SystemConstants.OneStarTimeRatio + SystemConstants.TwoStarsTimeRatio + 1) * 
                                    levelObject.getLevel3StarsTime())
                                {
                                    stars = 1;
                                }

                                Core.logicManager.setVariableValue("lastLevelStars", stars);

                                mode = Core.getCurrentGameplayMode();

                                // Keys join the gameplay mode, a tag, the extra prefix and the
                                // level, for example "relax_COMPLETED_LEVEL_EXTRA_7" in extra
                                // mode.
                                Core.userProfile.setBool(mode + "_COMPLETED_LEVEL_" + prefix + levelNum, true);

                                int playTimes = Core.userProfile.getInt(mode + "_PLAY_TIMES_LEVEL_" + prefix + levelNum); 
                                Core.userProfile.setInt(mode + "_PLAY_TIMES_LEVEL_" + prefix + levelNum, playTimes + 1);

                                int bestTime = Core.userProfile.getInt(mode + "_BEST_TIME_LEVEL_" + prefix + levelNum);
                                // Because && binds tighter than ||, a time is stored when no best
                                // exists yet (bestTime <= 0), or when both times are positive and
                                // the new one is smaller. With best 0 and levelTime 0, the stored
                                // value stays 0.
                                if (bestTime > 0 && levelTime > 0 && levelTime < bestTime || bestTime <=0)
                                {
                                    Core.userProfile.setInt(mode + "_BEST_TIME_LEVEL_" + prefix + levelNum, levelTime);
                                }

                                // The profile keeps the highest stars per level as coins, and only
                                // the improvement is added to the total. Going from 1 coin to 3
                                // stars stores 3, adds 2 to the total and reports 2 as
                                // lastLevelCoins.
                                int coins = Core.userProfile.getInt(mode + "_COINS_LEVEL_" + prefix + levelNum);
                                if (stars > coins) 
                                {
                                    Core.userProfile.setInt(mode + "_COINS_LEVEL_" + prefix + levelNum, stars);

                                    Core.userProfile.setInt(mode + "_TOTAL_COINS", 
                                        Core.userProfile.getInt(mode + "_TOTAL_COINS") + stars - coins);

                                    Core.logicManager.setVariableValue("lastLevelCoins", stars - coins);
                                }
                                else
                                {
                                    Core.logicManager.setVariableValue("lastLevelCoins", 0);
                                }

                                Core.userProfile.save();
                            }

                            // Clearing this flag ends gameplay animation mode until the next
                            // gameplay start sets it again.
                            EgyptAnimationSystem.myIsGameplay = false;

                            // A copy of the road cells, so each winner can remove the cell it used
                            // without touching the grid data; each walker therefore heads to a
                            // different cell.
                            List<int> road = 
                                new List<int>(EgyptLevel.getLevelGridData().getRoad());

                            List<BuildingObject> buildings = EgyptBootManager.getBuildingsManager().getBuildings();

                            if (EgyptSourcesConstants.useSecondaryCharacters && EgyptSourcesConstants.useWinners)
                            {
                                // The walker job is queued with this count, which drops to 3 after
                                // a low frame rate has been detected.
                                int count = EgyptSourcesConstants.useWinnersCount;
                                if (BaseBootManager.LowFPSDetected)
                                {
                                    count = 3;
                                }

                                Core.jobProcessor.queueJob(
                                    150, delegate
                                    {
                                        if (buildings.Count == 0)
                                        {
                                            return;
                                        }

                                        // Each run takes a random building, finds a path from the
                                        // road nearest its gates to a random unused road cell, and
                                        // sends a Passer with the "winning" tree along it. A run
                                        // does nothing when there are no buildings, no gates or no
                                        // usable path.
                                        int idx = NIMathUtils.rndInt() % buildings.Count;

                                        BaseObject gates = buildings[idx].getGates();
                                        if (gates == null)
                                        {
                                            return;
                                        }

                                        int roadIdx = NIMathUtils.rndInt() % road.Count;
                                        int roadElement = road[roadIdx];
                                        road.RemoveAt(roadIdx);

                                        List<EgyptPathNode> path =
                                            WorkerBaseFeature.getPathFinder().search(
                                                WorkerBaseFeature.getClosestRoad(gates.transform.position), roadElement);

                                        if (path == null || path.Count < 2)
                                        {
                                            return;
                                        }

                                        Person person = EgyptUnitsManager.placeUnit<Passer>(path[0].myPoint, true);
                                        person.myFaceComponent.parking();
                                        person.setActive(true);
                                        person.unParking(path[0].myPoint);

                                        Node task = AIEngine.getBTree("winning");
                                        person.setRootTask(task);

                                        person.myTargetComponent.myTarget = person.myPathFollowerComponent.prepareCheckpoints(path);
                                        person.myPathFollowerComponent.myMovingDelayingTillTime = 0;
                                    },
                                    "winning Person", true, count);
                            }

                            // Real time is captured now, so the win popup delay later counts the
                            // full 10-second celebration and the afterword.
                            float curTime = Time.realtimeSinceStartup;
                            // After 10 s the rocket, AI and movement stop, the HUD hides, and the
                            // afterword for the zero-padded level plays (7 gives "007").
                            FunctionJob jobStopWorkersWinning = Core.jobProcessor.queueJob(10000,
                                delegate
                                {
                                    if (rocket != null)
                                    {
                                        rocket.setActive(false);
                                    }

                                    myBrainSystem.setProcessing(false);

                                    Person.myMoveSystem.setProcessing(false);

                                    if (myLevelMainUIWindow != null)
                                    {
                                        myLevelMainUIWindow.showUI(false);
                                    }
                                    
                                    loadAndRunBriefing(true, levelObject.getLevelNum().ToString("D3"), 
                                        delegate
                                        {
                                            if (myLevelMainUIWindow != null)
                                            {
                                                myLevelMainUIWindow.showUI(true);
                                            }

                                            // Elapsed real milliseconds since completion. The
                                            // popup waits only for whatever is left of
                                            // LevelCompletedEventDelay; if that constant were
                                            // 12000 and 13500 ms had passed, the delay would clamp
                                            // to 0.
                                            int deltaTime = (int)((Time.realtimeSinceStartup - curTime) * 1000);
                                            
                                            int delay = EgyptSourcesConstants.LevelCompletedEventDelay - deltaTime;
                                            if (delay < 0) delay = 0;
                                            
                                            FunctionJob jobLevelCompleted = Core.jobProcessor.queueJob(delay,
                                                delegate
                                                {
                                                    ni.log.i("red", "core", "LEVEL COMPLETED FOR: " + levelTime);
                                                    Core.windowManager.openWindow<UIWindowLevelWinObject>("Data/Windows/LevelWinPopup");
                                                    Core.audioManager.stopMusic();
                                                    Core.audioManager.stopBackgroundMusic();
                                                    Core.audioManager.playSound("level_finished");

                                                    // The fog screen's collider is restored to normal
                                                    // handling before the fog screen is destroyed, which
                                                    // ends the pass-through set up at completion.
                                                    Core.windowManager.removeColliderFromIgnoreList(fogScreen.getHoverCollider());
                                                    fogScreen.destroy();

                                                }, "myJobLevelCompleted");
                                                
                                                // If the level is destroyed before the popup job
                                                // runs, the job is cancelled, so no win popup opens
                                                // over another scene.
                                                levelObject.addDestroyHandler(new HookHandler( 
                                                    delegate
                                                    {
                                                        Core.jobProcessor.cancelJob(jobLevelCompleted); 
                                                        
                                                    }
                                                ));
                                        });
                                }, "stopWorkersWinning");
                            
                            // The same protection for the 10-second job: it is cancelled if the
                            // level goes away first.
                            levelObject.addDestroyHandler(new HookHandler(
                                delegate
                                {
                                    Core.jobProcessor.cancelJob(jobStopWorkersWinning);
                                }
                            ));

                            break;
                        case "achieveCompleted":
                            Core.audioManager.playSound("achieve");

                            string name = action.myParameter.ToString();
                            AchieveManager.setAchieveCompleted(name, true);

                            // Any pending show or hide from an earlier achievement is cancelled
                            // and the popup hidden, so only the newest achievement is shown.
                            cancelShowAchieveTooltip();
                            Achieve achieve = AchieveManager.getAchieve(name);

                            if (achieve != null && myAchieveTooltip != null)
                            {
                                // Shown in a separate job: it fills name, description and icon,
                                // closes HUD popups, then queues its own hide after
                                // TimeToShowAchieveFoundPopup.
                                myShowAchieveTooltipJob =
                                Core.jobProcessor.queueJob(0, delegate
                                {
                                    myAchieveTooltip.setText("AchieveName", achieve.getNameKey());
                                    myAchieveTooltip.setText("AchieveDesc", achieve.getDescriptionKey());
                                    myAchieveTooltip.setAchieveIcon(achieve.getIcon());

                                    if (myLevelMainUIWindow != null)
                                    {
                                        myLevelMainUIWindow.hideAllPopups();
                                    }

                                    myAchieveTooltip.show();
                                    myCancelShowAchieveTooltipJob = Core.jobProcessor.queueJob(EgyptSourcesConstants.TimeToShowAchieveFoundPopup,
                                        delegate
                                        {
                                            cancelShowAchieveTooltip();
                                        },
                                        "CancelShowAchieveTooltipJob");
                                },
                                "ShowAchieveTooltipJob");
                            }

                            break;
                        default:
                            break;
                    }
                }, 
            false);

            // listen ResourceProducedEvent
            CalcVarBase logicVariable;
            // logicVariable is one scratch variable shared by both resource listeners below. Each
            // listener assigns it before use.
            LogicManager logicManager = Core.logicManager;

            Core.eventRouter.registerListener<ResourceProducedEvent>(
                delegate(ResourceProducedEvent evt)
                {
                    // Produced resources are added to the matching logic variable, and a sound
                    // plays only when that variable exists.
                    logicVariable = logicManager.tryGetVariable(evt.RESOURCE_NAME);

                    if (logicVariable != null)
                    {
                        logicVariable.inc(evt.AMOUNT);
                        Core.audioManager.playSound("resource_produced");
                    }
                }, 
                false);

            Core.eventRouter.registerListener<ResourceSetEvent>(delegate(ResourceSetEvent evt)
                {
                    logicVariable = logicManager.tryGetVariable(evt.RESOURCE_NAME);
                    if (logicVariable != null)
                    {
                        logicVariable.setValue(evt.AMOUNT);
                    }
                    // Setting "workers" also writes the same amount to "global.workers" and
                    // "workers.own", so all three stay equal.
                    if (evt.RESOURCE_NAME == "workers")
                    {
                        CalcVarBase globalWorkersVar = logicManager.tryGetVariable("global.workers");
                        globalWorkersVar.setValue(evt.AMOUNT);
                        CalcVarBase ownWorkersVar = logicManager.tryGetVariable("workers.own");
                        ownWorkersVar.setValue(evt.AMOUNT);
                    }
                }, 
                false);
            
            Core.eventRouter.registerListener<ActionEvent>(
                delegate(ActionEvent evt)
                {
                    // Every UI command arrives here as an ActionEvent string. Names that match no
                    // case are checked in the default branch for the PLAY_GAME prefixes.
                    ni.log.i("red", "core", "Action: " + evt.ACTION);

                    switch (evt.ACTION)
                    {
                        case "GOTO_MAP_WITH_CONFIRMATION":
                            ConfirmationWindowBase confirmationWindow = Core.windowManager.openWindow<ConfirmationWindowBase>(
                                    "Data/Windows/ConfirmationBox0");
                            // The map is loaded only from the confirmation box's action delegate.
                            // Cancelling leaves everything as it is.
                            confirmationWindow.setFirstText("%GOTO_MAP?%");
                            confirmationWindow.setActionButtonText("%YES_BTN%");
                            confirmationWindow.setCancelButtonText("%NO_BTN%");                                                    
                            confirmationWindow.setActionDelegate(delegate() 
                                {
                                    goToMap();
                                });
                            break;
                        case "GOTO_MAP":
                        case "GOTO_EXTRA_MAP":
                            goToMap();
                            break;
                            
                        case "PLAY_NEXT_LEVEL":
                            // Outside extra mode the next level is capped at 50, so once every
                            // standard level is passed, level 50 replays.
                            int lvlNum = LogicHelper.getFirstNotPassedStandardLevel();

                            if (!LogicHelper.isExtraMode() && lvlNum > 50)
                            {
                                playLevel("50");
                            }
                            else
                            {
                                playLevel(lvlNum.ToString());
                            }

                            break;
                        
                        case "PLAY_NEXT_LEVEL_EXTRA":
                            lvlNum = LogicHelper.getFirstNotPassedExtraLevel();                            
                            
                            // In extra mode the next extra level is capped at 20. Outside extra
                            // mode the number is used as it is.
                            if (LogicHelper.isExtraMode() && lvlNum > 20)
                            {
                                playLevel("20");
                            }
                            else
                            {                                
                                playLevel(lvlNum.ToString());
                            }
                            
                            break;

                        case "EXTRA_WINDOW":
                            {
                                Core.windowManager.openWindow<ExtraBoxWindow>("Data/Windows/ExtraBox");
                            }
                            break;

                        case "REPLAY_LEVEL_WITH_CONFIRMATION":
                            confirmationWindow = Core.windowManager.openWindow<ConfirmationWindowBase>(
                                    "Data/Windows/ConfirmationBox0");
                            
                            confirmationWindow.setFirstText("%RESTART_LEVEL?%");
                            confirmationWindow.setActionButtonText("%YES_BTN%");
                            confirmationWindow.setCancelButtonText("%NO_BTN%");                                                    
                            confirmationWindow.setActionDelegate(delegate() 
                                {
                                    // "lastLevelNum" is written when gameplay starts in
                                    // prepareUnitsAfterLoadingLevel, so replay loads the most
                                    // recently started level.
                                    playLevel(Core.globalLogicManager.getVariable("lastLevelNum").getValue().
                                        ToString());
                                });
                            break;
                            
                        case "REPLAY_LEVEL":
                            playLevel(Core.globalLogicManager.getVariable("lastLevelNum").getValue().
                                ToString());
                            break;

                        case "GOTO_MENU":
                            // Collector's editions use the full main menu, and other builds use
                            // the standard one. The pause box below follows the same split.
                            if (SystemConstants.CollectorsEdition)
                            {
                                Core.levelManager.loadWindowAsync<UIWindowObject>("Data/Windows/mainMenu");
                            }
                            else
                            {
                                Core.levelManager.loadWindowAsync<UIWindowObject>("Data/Windows/mainMenuStandard");
                            }
                            break;

                        case "CHANGE_PLAYER":
                            openChangePlayerWindow();
                            break;

                        case "PAUSE_GAME":
                            if (SystemConstants.CollectorsEdition)
                            {
                                Core.windowManager.openWindow<UIWindowPauseObject>("Data/Windows/PauseGameBox");
                            }
                            else
                            {
                                Core.windowManager.openWindow<UIWindowPauseObject>("Data/Windows/PauseGameBoxStandard");
                            }
                            break;

                        case "GOTO_OPTIONS":
                            // The options box gets a border when the HUD is not active, such as
                            // when it is opened from outside a level.
                            if (myLevelMainUIWindow.isActiveDeeply())
                            {
                                Core.windowManager.openWindow<UIWindowOptionsBox>("Data/Windows/OptionsBox");
                            }
                            else
                            {
                                Core.windowManager.openWindow<UIWindowOptionsBox>("Data/Windows/OptionsBox").
                                    addBorder();
                            }
                            break;

                        case "GOTO_AUTHORS":
                            Core.audioManager.playSound("mouse_click");
                            openAuthorsWindow();
                            break;

                        case "GOTO_ACHIEVES":
                            Core.windowManager.openWindow<UIWindowAchieves>("Data/Windows/AchievesBox");
                            break;
                        
                        case "GOTO_SCIENCE":
                            Core.windowManager.openWindow<UIWindowScienceObject>("Data/Windows/ScienceBox");
                            break;
                        
                        case "GOTO_TEMPLE":
                            Core.windowManager.openWindow<UIWindowTemple>("Data/Windows/temple");
                            break;

                        case "GOTO_PYRAMID":
                            Core.windowManager.openWindow<UIWindowPyramid>("Data/Windows/pyramid");
                            break;
                        
                       case "NEXT_BRIEFING_FRAME":
                            Core.audioManager.playSound("mouse_click");
                            // Advancing skips the pending frame job and starts the next frame.
                            // Once the briefing is no longer alive, the stale reference is
                            // dropped.
                            if (currentBriefing != null)
                            {
                                if (currentBriefing.isAlive())
                                {
                                    currentBriefing.cancelJob();
                                    currentBriefing.startNextFrame();
                                }
                                else
                                {
                                    currentBriefing = null;
                                }
                            }

                            break;

                        case "TOGGLE_ROAD_VISIBILITY":
                            GridObject gridObject = EgyptLevel.getLevelGrid();
                            // After the overlay flag flips, the grid is made visible again so the
                            // change shows.
                            gridObject.setRoadVisible(!gridObject.getRoadVisibility());
                            gridObject.setVisible(true, true);

                            break;

                        case "TOGGLE_BUILDING_FREE_VISIBILITY":
                            GridObject gridObject2 = EgyptLevel.getLevelGrid();
                            gridObject2.setBuildingFreeVisible(!gridObject2.getBuildingFreeVisibility());
                            gridObject2.setVisible(true, true);

                            break;

                        case "CLEAR_USER_PROFILE":
                            // Clears the profile and saves it at once, so the empty profile is
                            // what gets stored.
                            Core.userProfile.clear();
                            Core.userProfile.save();
                            break;

                        case "TOGGLE_SHOW_UI":
                            if (myLevelMainUIWindow != null)
                            {
                                myLevelMainUIWindow.toggleShowUI();
                            }
                            break;

                        case "SAVE_ERRORMANAGER_INFO":
                            // Writes errors.txt, with message, stack trace and type per exception,
                            // and log.txt, with one line per logged message, into the saves
                            // folder. CreateDirectory does nothing if the folder already exists.
                            string dataToWrite = string.Empty;

                            List<Exception> exceptions = Core.errorManager.getAllExceptions();

                            if (exceptions.Count > 0)
                            {
                                for (int i = 0; i < exceptions.Count; i++)
                                {
                                    Exception exception = exceptions[i];

                                    dataToWrite += exception.Message + "\r\n";
                                    dataToWrite += exception.StackTrace + "\r\n\r\n";
                                    dataToWrite += exception.GetType().ToString() + "\r\n\r\n";
                                }
                            }

                            Directory.CreateDirectory(Core.APPLICATION_SAVES_PATH);

                            string path = Core.APPLICATION_SAVES_PATH + "/errors.txt";

                            TextFile textFileWriter = new TextFile(path);
                            textFileWriter.write(dataToWrite);

                            path = Core.APPLICATION_SAVES_PATH + "/log.txt";

                            textFileWriter = new TextFile(path);

                            string logText = string.Empty;
                            for (int i = 0; i < NILoggerAppWindow.LogInfo.Count; i++)
                            {
                                LogMessage message = NILoggerAppWindow.LogInfo[i];
                                logText += message.GetTimeStampAsString() + " : " + message.Channel + " : " + message.Severity + " : " +
                                    message.Message + "\r\n";
                            }

                            textFileWriter.write(logText);
                            break;

                        case "BUILDING_UPGRADE":
                            // Each building command runs the matching action on the last clicked
                            // building once, then clears the reference, so a repeated command does
                            // nothing until another building is clicked.
                            if (myLevelMainUIWindow.lastClickedBuilding != null)
                            {
                                myLevelMainUIWindow.lastClickedBuilding.getUpgradeAction().process();
                                myLevelMainUIWindow.lastClickedBuilding = null;
                            }
                            break;

                        case "BUILDING_FRESCO":
                            if (myLevelMainUIWindow.lastClickedBuilding != null)
                            {
                                myLevelMainUIWindow.lastClickedBuilding.getFrescoAction().process();
                                myLevelMainUIWindow.lastClickedBuilding = null;
                            }
                            break;

                        case "BUILDING_BUILD_STATUE":
                            if (myLevelMainUIWindow.lastClickedBuilding != null)
                            {
                                myLevelMainUIWindow.lastClickedBuilding.getStatueAction().process();
                                myLevelMainUIWindow.lastClickedBuilding = null;
                            }
                            break;

                        case "BUILDING_DEMOLISH":
                            if (myLevelMainUIWindow.lastClickedBuilding != null)
                            {
                                myLevelMainUIWindow.lastClickedBuilding.getDemolishAction().process();
                                myLevelMainUIWindow.lastClickedBuilding = null;
                            }
                            break;
                        
                        case "BUILDING_SELL":
                            if (myLevelMainUIWindow.lastClickedBuilding != null)
                            {
                                myLevelMainUIWindow.lastClickedBuilding.getSellAction().process();
                                myLevelMainUIWindow.lastClickedBuilding = null;
                            }
                            break;
                        
                        case "BUILDING_BUY":
                            if (myLevelMainUIWindow.lastClickedBuilding != null)
                            {
                                myLevelMainUIWindow.lastClickedBuilding.getBuyAction().process();
                                myLevelMainUIWindow.lastClickedBuilding = null;
                            }
                            break;

                        case "BUILDING_REPAIR":
                            if (myLevelMainUIWindow.lastClickedBuilding != null)
                            {
                                myLevelMainUIWindow.lastClickedBuilding.getRepairAction().process();
                                myLevelMainUIWindow.lastClickedBuilding = null;
                            }
                            break;

                        case "BUILDING_RESCUE":
                            if (myLevelMainUIWindow.lastClickedBuilding != null)
                            {
                                myLevelMainUIWindow.lastClickedBuilding.getRescueAction().process();
                                myLevelMainUIWindow.lastClickedBuilding = null;
                            }
                            break;

                        default:
                            // "PLAY_GAME_EXTRA" is tested first because "PLAY_GAME" is its prefix.
                            // "PLAY_GAME12" plays level "12", and "PLAY_GAME_EXTRA3" plays level
                            // "3".
                            if (evt.ACTION.IndexOf("PLAY_GAME_EXTRA") == 0)
                            {
                                playLevel(evt.ACTION.Substring("PLAY_GAME_EXTRA".Length));
                            }
                            else if (evt.ACTION.IndexOf("PLAY_GAME") == 0)
                            {
                                playLevel(evt.ACTION.Substring("PLAY_GAME".Length));
                            }
                            break;
                    }
                }, 
                false);

            // Templates load before the HUD exists. The HUD starts inactive under this object
            // until the first level loads.
            prepareBuildingsInformation();

            myLevelMainUIWindow = BaseObject.createObject<LevelMainUIWindow>(null, true);
            myLevelMainUIWindow.setActive(false);
            myLevelMainUIWindow.transform.parent = transform;
        }

        public static UIWindowAuthors openAuthorsWindow()
        {
            return Core.windowManager.openWindow<UIWindowAuthors>("Data/Windows/AuthorsBox");
        }

        public static UIWindowChangePlayer openChangePlayerWindow()
        {
            return Core.windowManager.openWindow<UIWindowChangePlayer>("Data/Windows/ChangePlayerBox");
        }

        /// <summary>
        /// Map music replaces the level's background loops, and the map that loads follows the
        /// current extra mode.
        /// </summary>
        private void goToMap()
        {
            Core.audioManager.stopBackgroundMusic();
            Core.audioManager.playMusic("music60");

            if (LogicHelper.isExtraMode())
            {
                Core.levelManager.loadWindowAsync<UIWindowMapObject>("Data/Windows/mapExtra");
            }
            else
            {
                Core.levelManager.loadWindowAsync<UIWindowMapObject>("Data/Windows/map");
            }
        }
        
        /// <summary>
        /// Both jobs are cancelled and their fields nulled, so calling this twice is harmless. The
        /// popup is hidden even if no job was pending.
        /// </summary>
        private void cancelShowAchieveTooltip()
        {
            if (myCancelShowAchieveTooltipJob != null)
            {
                Core.jobProcessor.cancelJob(myCancelShowAchieveTooltipJob);
                myCancelShowAchieveTooltipJob = null;
            }

            if (myShowAchieveTooltipJob != null)
            {
                Core.jobProcessor.cancelJob(myShowAchieveTooltipJob);
                myShowAchieveTooltipJob = null;
            }

            if (myAchieveTooltip != null)
            {
                myAchieveTooltip.hide();
            }
        }

        public void playLevel(string levelNum)
        {
            // Music is chosen from the unpadded number, and int.Parse is used, so levelNum must be
            // a decimal string. It is then left-padded to three digits: "7" becomes "007".
            playLevelMusic(int.Parse(levelNum));

            while (levelNum.Length < 3)
            {
                levelNum = "0" + levelNum;
            }

            if (LogicHelper.isExtraMode())
            {
                // The level loads only after the optional briefing scene finishes.
                // loadAndRunBriefing calls straight through when no briefing file exists.
                loadAndRunBriefing(false, levelNum, delegate
                {
                    Core.levelManager.loadLevelAsync("Data/LevelsExtra/levelExtra" + levelNum);
                });
            }
            else
            {
                loadAndRunBriefing(false, levelNum, delegate
                {
                    Core.levelManager.loadLevelAsync("Data/Levels/level" + levelNum);
                });
            }
        }
        
        public static int getLastLoadedLevelNum()
        {
            return myLastLoadedLevelNum;
        }
        
        private void prepareUnitsAfterLoadingLevel(LevelObject levelObject)
        {
            // Records the level for REPLAY_LEVEL and for getLastLoadedLevelNum, then queues
            // ambient spawners that each return early while the level is not active.
            Core.globalLogicManager.setVariableValue("lastLevelNum", levelObject.getLevelNum());
            myLastLoadedLevelNum = levelObject.getLevelNum();

            if (EgyptSourcesConstants.useSecondaryCharacters)
            {
                spawnBird();
            }

            if (EgyptSourcesConstants.useSecondaryCharacters && EgyptSourcesConstants.useCrocodile)
            {
                // After 50 ms the level's islands file is loaded, named "extra" plus the padded
                // level number in extra mode. Up to 1000 random screen points are tried, and the
                // first water point more than 0.6 from the islands gets one crocodile at depth
                // 903.
                Core.jobProcessor.queueJob(50, 
                    delegate
                    {
                        if (levelObject.isActiveDeeply() == false) return;

                        // Any exception in loading or placing is handed to the error manager, so a
                        // bad islands file leaves the level running without a crocodile.
                        try
                        {
                            string filename = LogicHelper.isExtraMode() ? "extra" : String.Empty;
                            filename += StringUtils.intToStrWithLeadingZeros(levelObject.getLevelNum());

                            JsonSerializer islandsSerializer = JsonSerializer.createFromTextFile("Config/Islands/" + filename);
                            if (islandsSerializer != null)
                            {
                                myIslandsManager = new IslandsManager();
                                myIslandsManager.unSerialize(islandsSerializer);
                                
                                System.Random rnd = new System.Random();
                                
                                int count = 0;

                                Vector2 result = Vector2.zero;

                                for (int i = 0; i < 1000; ++i)
                                {
                                    float x = rnd.Next() % Screen.width;
                                    float y = rnd.Next() % Screen.height;

                                    Vector2 point = (Vector2)Camera.main.ScreenToWorldPoint(new Vector3(x, y));

                                    if (myIslandsManager.distanceMoreThan(point, 0.6f) && myIslandsManager.findWaterPoint(point))
                                    {
                                        result = point;
                                        ++count;

                                        Crocodile crocodile = EgyptUnitsManager.placeUnit<Crocodile>(Vector2.zero, false);
                                        crocodile.myIslandsComponent.myIslands = myIslandsManager;
                                        crocodile.myFaceComponent.parking();
                                        crocodile.setActive(true);
                                        crocodile.unParking(new Vector3(result.x, result.y, 903));

                                        Node root = AIEngine.getBTree("swimWander");
                                        crocodile.setRootTask(root);

                                        crocodile.myOrientationComponent.mySetOrientation = 7;
                                        crocodile.setAnimation("walk");

                                        crocodile.setAutoCorrectZ(false);

                                        break;
                                    }
                                }
                            }
                            else
                            {
                                myIslandsManager = null;    
                            }
                        }
                        catch (Exception e)
                        {                            
                            Core.errorManager.registerException(e);
                        }
                    },
                    "crocodile");
            }
            
            if (EgyptSourcesConstants.useSecondaryCharacters && EgyptSourcesConstants.useFish)
            {
                // Same placement as the crocodile, at depth 904.5. The job is queued with this
                // count, which drops to 3 under a low frame rate, and each run places at most one
                // fish.
                int count = EgyptSourcesConstants.useFishCount;
                if (LowFPSDetected)
                {
                    count = 3;
                }

                Core.jobProcessor.queueJob(50, 
                    delegate
                    {
                        if (levelObject.isActiveDeeply() == false) return;

                        try
                        {
                            string filename = LogicHelper.isExtraMode() ? "extra" : String.Empty;
                            filename += StringUtils.intToStrWithLeadingZeros(levelObject.getLevelNum());

                            JsonSerializer islandsSerializer = JsonSerializer.createFromTextFile("Config/Islands/" + filename);
                            if (islandsSerializer != null)
                            {
                                myIslandsManager = new IslandsManager();
                                myIslandsManager.unSerialize(islandsSerializer);

                                System.Random rnd = new System.Random();

                                int count1 = 0;

                                Vector2 result = Vector2.zero;

                                for (int i = 0; i < 1000; ++i)
                                {
                                    float x = rnd.Next() % Screen.width;
                                    float y = rnd.Next() % Screen.height;

                                    Vector2 point = (Vector2)Camera.main.ScreenToWorldPoint(new Vector3(x, y));

                                    if (myIslandsManager.distanceMoreThan(point, 0.6f) && myIslandsManager.findWaterPoint(point))
                                    {
                                        result = point;
                                        ++count1;

                                        Fish fish = EgyptUnitsManager.placeUnit<Fish>(Vector2.zero, false);
                                        fish.myIslandsComponent.myIslands = myIslandsManager;
                                        fish.myFaceComponent.parking();
                                        fish.setActive(true);
                                        fish.unParking(new Vector3(result.x, result.y, 904.5f));

                                        Node root = AIEngine.getBTree("swimWander");
                                        fish.setRootTask(root);

                                        fish.myOrientationComponent.mySetOrientation = 7;
                                        fish.setAnimation("walk");

                                        fish.setAutoCorrectZ(false);

                                        break;
                                    }
                                }
                            }
                            else
                            {
                                myIslandsManager = null;
                            }
                        }
                        catch (Exception e)
                        {
                            Core.errorManager.registerException(e);
                        }
                    }, 
                    "fish", true, count);
            }

            if (EgyptSourcesConstants.useSecondaryCharacters && EgyptSourcesConstants.useChasingParty)
            {
                // Every 5 s a draw from 0 to 99 decides whether a chase starts: only 98 and 99
                // pass. One Bandit runs between two bases, followed by 101 minus the draw Security
                // units (3 for 98, 2 for 99), which start 1 s later and then 0.2 s apart.
                Core.gameplayProcessor.queueJob(5000,
                    delegate
                    {
                        if (levelObject.isActiveDeeply() == false) return;

                        int randomNumber = NIMathUtils.rndInt() % 100;

                        if (randomNumber  < 98) return;
                        List<EgyptPathNode> path = WorkerBaseFeature.getPathBetweenAny2Bases();
                        if (path == null || path.Count < 2)
                        {
                            return;
                        }

                        float realtime = TimeManager.getRealtimeSinceStartup(false);

                        Person person = EgyptUnitsManager.placeUnit<Bandit>(Vector3.zero, true);

                        person.myFaceComponent.parking();
                        person.setActive(true);
                        person.unParking(path[0].myPoint);

                        Node task = AIEngine.getBTree("runHome");
                        person.setRootTask(task);

                        person.myTargetComponent.myTarget = person.myPathFollowerComponent.prepareCheckpoints(path);
                        person.myPathFollowerComponent.setMovingDelay(0);


                        // Under a low frame rate only one Security unit follows.
                        int count = 101 - randomNumber;
                        if (LowFPSDetected)
                        {
                            count = 1;
                        }

                        for (int i = 0; i < count; ++i)
                        {
                            person = EgyptUnitsManager.placeUnit<Security>(Vector3.zero, true);

                            person.myFaceComponent.parking();
                            person.setActive(true);
                            person.unParking(path[0].myPoint);

                            task = AIEngine.getBTree("runHome");
                            person.setRootTask(task);

                            person.myTargetComponent.myTarget = person.myPathFollowerComponent.prepareCheckpoints(path);
                            person.myPathFollowerComponent.setMovingDelay(realtime + 1 + 0.2f * i);
                        }
                    },
                    "AddChasingJob", true);
            }

            if (EgyptSourcesConstants.useSecondaryCharacters && EgyptSourcesConstants.useCaravan)
            {
                // Local to this call and captured by the job, so at most one caravan appears per
                // level load.
                bool caravanSpawned = false;

                // Every 10 s, draws of 97 to 99 spawn a caravan of 105 minus the draw camels (8, 7
                // or 6), each 4.5 s behind the previous one on the same base-to-base path. Under a
                // low frame rate there is one camel.
                Core.gameplayProcessor.queueJob(10000,
                    delegate
                    {
                        if (levelObject.isActiveDeeply() == false) return;

                        int randomNumber = NIMathUtils.rndInt() % 100;

                        if (randomNumber  < 97) return;
                        List<EgyptPathNode> path = WorkerBaseFeature.getPathBetweenAny2Bases();
                        if (path == null || path.Count < 2)
                        {
                            return;
                        }

                        if (caravanSpawned == true) return;
                        caravanSpawned = true;

                        float realtime = TimeManager.getRealtimeSinceStartup(false);

                        int count = 105 - randomNumber;
                        if (LowFPSDetected)
                        {
                            count = 1;
                        }

                        for (int i = 0; i < count; ++i)
                        {
                            Person person = EgyptUnitsManager.placeUnit<Camel>(Vector3.zero, true);

                            person.myFaceComponent.parking();
                            person.setActive(true);
                            person.unParking(path[0].myPoint);

                            Node task = AIEngine.getBTree("goHome");
                            person.setRootTask(task);

                            person.myTargetComponent.myTarget = person.myPathFollowerComponent.prepareCheckpoints(path);
                            person.myPathFollowerComponent.setMovingDelay(realtime + 4.5f * i);
                        }
                    },
                    "AddCaravanJob", true);
            }

            if (EgyptSourcesConstants.useSecondaryCharacters && EgyptSourcesConstants.usePassers)
            {
                // Under a low frame rate this flag is cleared and passed as the job's last
                // argument.
                bool allowBackground = true;

                if (LowFPSDetected)
                {
                    allowBackground = false;
                }
                
                // Every 5 s a draw from 0 to 99 decides the traveller: below 60 nothing spawns, 60
                // to 89 a Passer, and 90 to 99 a Camel, walking "goHome" between two bases.
                Core.gameplayProcessor.queueJob(5000,
                    delegate
                    {
                        if (levelObject.isActiveDeeply() == false) 
                        {
                            return;
                        }

                        int randomNumber = NIMathUtils.rndInt() % 100;

                        if (randomNumber < 60) return;
                        
                        List<EgyptPathNode> path = WorkerBaseFeature.getPathBetweenAny2Bases();
                        
                        if (path == null || path.Count < 2)
                        {
                            return;
                        }

                        Person person;

                        if (randomNumber < 90)
                        {
                            person = EgyptUnitsManager.placeUnit<Passer>(Vector3.zero, true);
                        }
                        else
                        {
                            person = EgyptUnitsManager.placeUnit<Camel>(Vector3.zero, true);
                        }

                        person.myFaceComponent.parking();
                        person.setActive(true);
                        person.unParking(path[0].myPoint);

                        Node task = AIEngine.getBTree("goHome");
                        person.setRootTask(task);

                        person.myTargetComponent.myTarget = person.myPathFollowerComponent.prepareCheckpoints(path);
                    },
                    "AddCamelJob", allowBackground);
            }
            
            if (EgyptSourcesConstants.useSecondaryCharacters && EgyptSourcesConstants.useCitizens)
            {
                // Under a low frame rate citizens are skipped entirely. Since this is the last
                // block, returning here skips nothing else.
                if (LowFPSDetected)
                {
                    return;
                }

                // Every 10 s, half the draws pick two different working housing buildings and send
                // a Passer between the roads nearest their gates. Draws above 95 walk with
                // "goHome", and the others use "runHome".
                Core.gameplayProcessor.queueJob(10000,
                    delegate
                    {
                        if (levelObject.isActiveDeeply() == false) return;

                        int randomNumber = NIMathUtils.rndInt() % 100;
                        if (randomNumber < 50) return;

                        List<BuildingObject> buildings = getBuildingsManager().getBuildings();
                        if (buildings.Count < 2) return;

                        int idx1 = NIMathUtils.rndInt() % buildings.Count;
                        int idx2 = NIMathUtils.rndInt() % buildings.Count;

                        if (idx1 == idx2) return;

                        if (!buildings[idx1].isWorking() || !buildings[idx2].isWorking())
                        {
                            return;
                        }

                        if (buildings[idx1].getBuildingInfo().myGroup != EgyptBuildingGroups.Enum.housing
                            || buildings[idx2].getBuildingInfo().myGroup != EgyptBuildingGroups.Enum.housing)
                        {
                            return;
                        }

                        BaseObject gates1 = buildings[idx1].getGates();
                        if (gates1 == null)
                        {
                            return;
                        }
                        BaseObject gates2 = buildings[idx2].getGates();
                        if (gates2 == null)
                        {
                            return;
                        }

                        List<EgyptPathNode> path = WorkerBaseFeature.getPathFinder().search(
                            WorkerBaseFeature.getClosestRoad(gates1.transform.position), WorkerBaseFeature.getClosestRoad(gates2.transform.position));

                        if (path == null || path.Count < 2)
                        {
                            return;
                        }

                        Person person = EgyptUnitsManager.placeUnit<Passer>(Vector3.zero, true);

                        person.myFaceComponent.parking();
                        person.setActive(true);
                        person.unParking(path[0].myPoint);

                        if (randomNumber > 95)
                        {
                            Node task = AIEngine.getBTree("goHome");
                            person.setRootTask(task);
                        }
                        else
                        {
                            Node task = AIEngine.getBTree("runHome");
                            person.setRootTask(task);
                        }

                        person.myTargetComponent.myTarget = person.myPathFollowerComponent.prepareCheckpoints(path);
                        
                    },
                    "AddPassersJob", true);
            }
        }
        
        private void onLevelLoadedHandler(LevelLoadedEvent evt)
        {
            // Background renderers get sorting order -30001 so they draw behind everything else.
            // Under a low frame rate the background is moved to layer 0 and its offscreen camera
            // textures are turned off.
            BaseObject bg = evt.levelObject.getBackgroundLayer();

            foreach (Renderer renderer in bg.GetComponentsInChildren<Renderer>())
            {
                renderer.sortingOrder = -30001;
            }

            if (LowFPSDetected)
            {
                BaseObject.setLayerDeep(bg.transform, 0);

                foreach (OffscreenCameraTexture offCamTex in bg.GetComponentsInChildren<OffscreenCameraTexture>())
                {
                    offCamTex.gameObject.SetActive(false);
                }
            }

            // Escape opens the pause box only while gameplay allows it and the window manager
            // reports the key pressed. Clearing the flag first keeps a held or repeated key from
            // opening more boxes.
            evt.levelObject.listenEvents<KeyDownEvent>(delegate(KeyDownEvent keyPressedEvent)
                {
                    if (keyPressedEvent.myKeyCode == KeyCode.Escape && bListenEscape &&
                        Core.windowManager.isKeyPressed(keyPressedEvent.myKeyCode))
                    {                        
                        bListenEscape = false;
                        Core.eventRouter.fireEvent<ActionEvent>(new ActionEvent("PAUSE_GAME"));
                    }
                }, false);

            // start tasks listening
            evt.levelObject.startTasksListening();

            // When the level is destroyed, achievement listening stops, and progress is saved only
            // if the level was not completed, because the completion handler already saved it.
            evt.levelObject.addDestroyHandler(new HookHandler(
                delegate
                {
                    AchieveManager.stopListen();
                    
                    if (! evt.levelObject.isCompleted())
                    {
                        AchieveManager.save();
                    }
                }
            ));

            // The unshading tween waits 0.5 s, or 3 s when a comic exists for this level, so the
            // fade-in fits around the comic.
            float delay = 0.5f;
            
            if (SystemConstants.ShowComics)            
            {
                string comicsFileName = LogicHelper.isExtraMode() ? "EXTRA_LEVEL_COMICS_" : "LEVEL_COMICS_";
                comicsFileName += "" + evt.levelObject.getLevelNum();

                Manuscript comicsManuscript = ManuscriptEngine.getScript(comicsFileName);

                if (comicsManuscript != null)
                {
                    delay = 3.0f;
                }             
            }
            
            Core.levelManager.createUnshadingTween(delay);

            // The buildings manager and the HUD are set up before the foreword. The HUD stays
            // hidden and time paused until gameplay starts.
            myBuildingsManager.init();

            Core.windowManager.addWindow(myLevelMainUIWindow, WindowType.HUD);
            myLevelMainUIWindow.setActive(true);
            myLevelMainUIWindow.init();

            if (SystemConstants.DebugMode && SystemConstants.CheatMode)
            {
                isLevelFireworkStarted = false;
            }

            TimeManager.setPause(true);

            if (evt.levelObject != null)
            {
                myWaitForFirstClick = false;
            }

            TimeManager.setPause(true);
            
            if (myLevelMainUIWindow != null)
            {
                myLevelMainUIWindow.showUI(false);
            }

            // Whenever the level object becomes active again, every building's material is
            // recreated.
            evt.levelObject.setActiveChangedListener(delegate
            {
                if (evt.levelObject.gameObject.activeSelf)
                {
                    List<BuildingObject> buildings = getBuildingsManager().getBuildings();
                    for (int i = 0; i < buildings.Count; ++i)
                    {
                        buildings[i].forceMaterialRecreation();
                    }
                }
            });
            
            // After the foreword comics and briefing, a 100 ms job activates the level, spawns
            // units, starts achievements and Escape, fires "gameplay:started", restarts AI and
            // movement, and shows the HUD. Time stays paused until the first click.
            processForeword(evt.levelObject, delegate
            {
                if (evt.levelObject != null)
                {
                    Core.jobProcessor.queueJob(100, delegate
                    {
                        evt.levelObject.setActive(true);

                        prepareUnitsAfterLoadingLevel(evt.levelObject);
                        
                        AchieveManager.startListen();

                        bListenEscape = true;
                        myWaitForFirstClick = true;

                        Core.eventRouter.fireEvent<ActionEvent>(new ActionEvent("gameplay:started", (BaseObject)null));

                        List<BuildingObject> buildings = getBuildingsManager().getBuildings();

                        for (int i = 0; i < buildings.Count; ++i)
                        {
                            buildings[i].forceMaterialRecreation();
                        }

                        myBrainSystem.setProcessing(true);
                        Person.myMoveSystem.setProcessing(true);

                        EgyptAnimationSystem.myIsGameplay = true;
                    
                        if (myLevelMainUIWindow != null)
                        {
                            myLevelMainUIWindow.showUI(true);
                        }

                    }, "gameplay:started");
                }
            });
        }

        private void onChangePlayerHandler(ChangePlayerEvent evt)
        {
            // A player switch restores the profile's gameplay mode, or mode 0 if none is stored.
            // It also copies the explored state of 9 science items into counters 0 to 8 and
            // enables tutorial scripts by the hint checkbox.
            Core.setGameplayMode(Core.userProfile.getString("gameplayMode", Core.getGameMode(0)));

            for (int i = 0; i < 9; ++i)
            {
                Core.logicManager.setVariableValue("global.science" + i + ".explore.counter",
                    CityBuilderHelper.isScienceItemExplored(i) ? 1 : 0);
            }

            ManuscriptEngine.enableScriptsForType("tutorial",
                Core.userProfile.getBool("CURRENT_HINT_CHECKBOX_STATE", SystemConstants.ShowHints));
        }

        private void onSetGameplayModeHandler(SetGameplayModeEvent evt)
        {
            // Only collector's editions reload the achievement config. A load failure is
            // registered, and reset still runs.
            if (SystemConstants.CollectorsEdition)
            {
                try
                {
                    AchieveManager.loadConfig();
                }
                catch (Exception e)
                {
                    Core.errorManager.registerException(e);
                }

                AchieveManager.reset();
            }
        }

        private void onMainMenuLoaded(UIWindowBaseObject windowObject0)
        {
            // add click sound to all buttons
            NIButton[] buttons = windowObject0.GetComponentsInChildren<NIButton>();
            // Every button in the main menu gets a click sound, each time a menu is loaded.
            foreach (NIButton button in buttons)
            {
                button.addListener(
                    delegate (NIButtonBase btn)
                    {
                        Core.audioManager.playSound("Menu click");
                    });
            }

            // If the profiles info cannot be loaded, a new one is created and an info box is
            // shown. The player is selected in a job after the box closes, and the early return
            // skips the normal selection below.
            try
            {
                Core.userProfile.loadUserProfilesInfo();
            }
            catch (System.Exception)
            {
                Core.userProfile.createUserProfilesInfo();
                UIWindowInfo infoWindow = Core.windowManager.openWindow<UIWindowInfo>("Data/Windows/InfoBox");
                infoWindow.setInfoText("%USER_PROFILES_INFO_FILE_ERROR%");
                infoWindow.setClosedDelegate(
                    delegate () 
                    {
                        Core.jobProcessor.queueJob(0, 
                            delegate 
                            {
                                LogicHelper.tryToChangePlayer(Core.userProfile.getCurrentPlayerIndex());
                                (windowObject0 as MainMenuWindow).setUserName(
                                    Core.userProfile.getCurrentPlayerName());
                            },
                                "SetOrCreatePlayerJob");
                    }
                );
 
                return;
            }

            LogicHelper.tryToChangePlayer(Core.userProfile.getCurrentPlayerIndex());
            (windowObject0 as MainMenuWindow).setUserName(
                Core.userProfile.getCurrentPlayerName());
        }
        
        /// <summary>
        /// Builds the briefing resource path in extra or standard mode. It checks for the matching
        /// text file under Assets/Resources on disk; when that file is absent, completed runs at
        /// once.
        /// </summary>
        private void loadAndRunBriefing(bool isFinal, string levelNum, JobDelegate completed)
        {
            string briefingFilepath;
            string briefingFilepath2;
            
            if (LogicHelper.isExtraMode())
            {
                briefingFilepath = "Data/LevelsExtra/briefingExtra" + levelNum;
                briefingFilepath2 = @"Assets/Resources/Common/Data/LevelsExtra/briefingExtra" + levelNum + ".txt";
            }
            else
            {
                briefingFilepath = "Data/Levels/briefing" + levelNum;
                briefingFilepath2 = @"Assets/Resources/Common/Data/Levels/briefing" + levelNum + ".txt";
            }
            
            if (File.Exists(briefingFilepath2))
            {
                Core.levelManager.getShadeWindow().setActive(true);
                Core.levelManager.getShadeWindow().transform.localPosition = Vector3.zero;
                
                // After the shading tween, a job hides the shade, builds a fresh scene with a
                // placeholder LevelObject, and fills in its foreword, afterword and comic scripts
                // from the file.
                Core.levelManager.createShadingTween(delegate
                {
                    Core.jobProcessor.queueJob(0, delegate
                    {
                        Core.levelManager.getShadeWindow().setActive(false);
                        
                        // Only a starting briefing unloads existing scenes. The afterword keeps
                        // the completed level loaded.
                        if (! isFinal)
                        {
                            Core.levelManager.unloadAllScenes();
                        }
                        
                        Core.levelManager.createScene(Core.levelManager.sceneName());
                        
                        LevelObject levelObject = LevelObject.createLevelObject(typeof(LevelObject));
                        
                        int levelNumInt = 0;
                        // TryParse leaves 0 when levelNum is not numeric, so the placeholder gets
                        // level 0.
                        int.TryParse(levelNum, out levelNumInt);
                        levelObject.setLevelNum(levelNumInt);

                        Core.windowManager.addWindow(levelObject, WindowType.Main);
                        
                        // Read briefings from json file
                        try
                        {
                            JsonSerializer serializer = 
                                JsonSerializer.createFromTextFile(briefingFilepath, true);
                            
                            if (serializer != null)
                            {
                                JsonSerializer.Array scenariosArray = serializer.getArray("scenarios");
                                
                                if (scenariosArray != null)
                                {
                                    for (int i = 0; i < scenariosArray.size(); ++i)
                                    {
                                        JsonSerializer scenarioEntry = 
                                            scenariosArray.getItem(i);

                                        string briefingName = scenarioEntry.getString("name", String.Empty);

                                        // Scenario names "foreword" and "afterword" become
                                        // briefings. Any name containing "comics", in any case, is
                                        // loaded as a script on the placeholder. Other names are
                                        // ignored.
                                        if (briefingName == "foreword")
                                        {
                                            Briefing briefing = new Briefing();
                                            briefing.unSerialize(scenarioEntry);
                                            levelObject.setForeword(briefing);
                                        }
                                        else if (briefingName == "afterword")
                                        {
                                            Briefing briefing = new Briefing();
                                            briefing.unSerialize(scenarioEntry);
                                            levelObject.setAfterword(briefing);
                                        }
                                        else if (briefingName.ToLower().Contains("comics"))
                                        {
                                            Manuscript manuscript = 
                                                ManuscriptEngine.loadScript(scenarioEntry);
                                            
                                            if (manuscript != null)
                                            {
                                                levelObject.addScript(manuscript);
                                            }
                                        }
                                    }
                                }
                            }
                        }                
                        catch (Exception e) 
                        {
                            Core.errorManager.registerException(e);
                        }
                        
                        // The foreword or afterword runs even if reading the file threw, because
                        // the exception is only registered above.
                        if (isFinal)
                        {
                            processAfterword(levelObject, completed);
                        }
                        else
                        {
                            processForeword(levelObject, completed);
                        }
                        
                    }, "Load briefing : " + briefingFilepath);
                });
            }
            else
            {
                completed.Invoke();
            }
        }
        
        private static void playLevelMusic(int levelNum)
        {
            // Ambient loops are added on every call, before the level's music is chosen by number
            // range.
            Core.audioManager.addBackgroundMusic("ambient 1", true);
            Core.audioManager.addBackgroundMusic("wind sand", true);
            
            if (LogicHelper.isExtraMode())
            {
                // Extra levels change music every three levels: 10 falls in the 10 to 12 band and
                // plays "DC". Standard levels use wider bands: 26 is over 25 and at most 38, so it
                // plays "BP".
                if (levelNum <= 3)
                {
                    Core.audioManager.playMusic("DN");
                }
                else if (levelNum <= 6)
                {
                    Core.audioManager.playMusic("MP");
                }
                else if (levelNum <= 9)
                {
                    Core.audioManager.playMusic("BP");
                }
                else if (levelNum <= 12)
                {
                    Core.audioManager.playMusic("DC");
                }
                else 
                {
                    Core.audioManager.playMusic("ZS");
                }
            }
            else
            {
                if (levelNum <= 13)
                {
                    Core.audioManager.playMusic("DN");
                }
                else if (levelNum <= 25)
                {
                    Core.audioManager.playMusic("MP");
                }
                else if (levelNum <= 38)
                {
                    Core.audioManager.playMusic("BP");
                }
                else if (levelNum <= 50)
                {
                    Core.audioManager.playMusic("DC");
                }
                else 
                {
                    Core.audioManager.playMusic("ZS");
                }
            }
        }

        protected override DataModel createDataModel()
        {
            return new EgyptGameDataModel();
        }

        protected override void onProcessDataModel(DataModel model)
        {
            // One exchanger config file is read per name under Config/exchangers, and the results
            // are appended to the static list.
            string[] exchangerNames = EgyptExchangersNames.getStrings();
            
            for (int i = 0; i < exchangerNames.Length; ++i)
            {
                myResourceExchangersList.Add(
                    JsonSerializer.unSerializeAsText("Config/exchangers/" + exchangerNames[i],
                                                     new game.ResourceExchangers()));
            }
        }
        
        public static void prepareBuildingsInformation()
        {
            // Each call replaces the template list with a fresh one built from every building
            // name, in the order EgyptBuildingsNames returns them.
            string[] names = EgyptBuildingsNames.getStrings();
            myBuildingTemplates = new List<BuildingTemplate>();

            for (int i = 0; i < names.Length; ++i)
            {
                BuildingInfo info = BuildingInfo.loadFromResource(names[i]);
                myBuildingTemplates.Add(new BuildingTemplate(info));
            }
        }
        
        public static List<game.ResourceExchangers> getResourceExchangersList()
        {
            return myResourceExchangersList;
        }

        public static List<BuildingTemplate> getBuildingTemplates()
        {
            return myBuildingTemplates;
        }

        public static BuildingInfo getBuildingInfoByName(string name)
        {
            // Linear search using LogicHelper.isEqualNames. The first match wins, and null is
            // returned when no template matches.
            for (int i = 0; i < myBuildingTemplates.Count; ++i)
            {
                if (LogicHelper.isEqualNames(name, myBuildingTemplates[i].myInfo.myName))
                {
                    return myBuildingTemplates[i].myInfo;
                }
            }

            return null;
        }

        public static BuildingTemplate getBuildingTemplateByName(string name)
        {
            for (int i = 0; i < myBuildingTemplates.Count; ++i)
            {
                if (LogicHelper.isEqualNames(name, myBuildingTemplates[i].myInfo.myName))
                {
                    return myBuildingTemplates[i];
                }
            }

            return null;
        }

        /// <summary>
        /// Registers the skin and font enumerations with Core. BaseBootManager invokes this
        /// override.
        /// </summary>
        public override void onSetupEnumerations()
        {
            EgyptButtonSkinEnum.registerInCore();
            EgyptFontStyleEnum.registerInCore();
            EgyptCheckboxSkinEnum.registerInCore();
            EgyptProgressbarSkinEnum.registerInCore();
            EgyptHoverableSpriteObjectSkinEnum.registerInCore();
        }

        public override void Start()
        {
            // Vertical sync is set before base.Start. initGameLogic runs before the cheat manager,
            // started() and the brain system are added, and the level object type is set last.
            QualitySettings.vSyncCount = SystemConstants.vSyncCount;
            
            base.Start();

            Core.audioManager.playMusic("music60");

            Core.registerGameMode("multiclick");
            Core.registerGameMode("relax");

            initGameLogic();
            initGUI();

            if (SystemConstants.DebugMode && SystemConstants.CheatMode)
            {
                EgyptCheatManager.init();
            }

            started();

            Core.entityEngine.addSystem(myBrainSystem);

            Core.levelManager.setLevelObjectType(typeof(EgyptLevel));
        }
        
        private void playFireworksSound(int delay)
        {
            // Queues one volley as four sounds: a launch 500 ms after the given delay, booms at
            // 2000 and 2750 ms, and a final sound at 3000 ms.
            Core.jobProcessor.queueJob(delay + 500,
                delegate
                {
                    Core.audioManager.playSound("Fireworks 1");
                }, "FireLaunch");

            Core.jobProcessor.queueJob(delay + 2000,
                delegate
                {
                    Core.audioManager.playSound("Fireworks 2");
                }, "FireBoom1");

            Core.jobProcessor.queueJob(delay + 2750,
                delegate
                {
                    Core.audioManager.playSound("Fireworks 2");
                }, "FireBoom2");

            Core.jobProcessor.queueJob(delay + 3000,
                delegate
                {
                    Core.audioManager.playSound("Fireworks 3");
                }, "FireAfter");
        }

        void processShortcuts()
        {
            // Does nothing without a level. A click anywhere destroys the comic clip; when the
            // level accepts events, the first click after gameplay start unpauses time.
            LevelObject levelObject = LevelObject.getLevelObject();
            
            if (levelObject == null) return;
            
            if (Core.windowManager.isAnyClicked() && comics != null)
            {
                comics.destroy();
                comics = null;
            }

            if (! Core.windowManager.isWindowAccesibleForEvents(levelObject)) return;

            if (Core.windowManager.isAnyClicked() && myWaitForFirstClick)
            {
                myWaitForFirstClick = false;
                TimeManager.setPause(false);
            }
        }
        
        public override void OnGUI()
        {
            base.OnGUI();
        }

        static float LowFPSPeriod = 0;

        public override void Update()
        {
            processShortcuts();   
            
            base.Update();
            
            // Low frame rate detection is one-way in this class: once set, it is never cleared
            // here. Any frame above 50 FPS resets the slow period.
            if (LowFPSDetected == false)
            {
                float deltaTime = TimeManager.getDeltaTime(false);
                
                if (Fps > 50)
                {
                    LowFPSPeriod = 0;
                }
                else if (deltaTime < 2) // ignore single long frames
                {
                    LowFPSPeriod += deltaTime;
                    if (LowFPSPeriod > 5f)
                    {
                        LowFPSDetected = true;
                        Debug.LogError("LowFPSDetected");
                    }

                }
            }

            CalcVarBase levelTime = Core.logicManager.getVariable("levelTime");
            // The level timer grows by each frame's delta in whole milliseconds; a 0.016 s frame
            // adds 16. The levelCompleted handler reads this value for the star rating.
            levelTime.inc((int) (TimeManager.getDeltaTime(true) * 1000));
        }
    }
}

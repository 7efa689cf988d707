/*
 * Drives one placed building on the city grid: its floor, ownership, damage, occupation and
 * cataclism flags, the work queued on it, and how these show in animations, material tint, icons,
 * timers and global logic counters. Setters such as setUpgradeLevel, setBroken, setOccupied and
 * setOwned change flags and logic variables. applyCurrentState then reconciles them by adjusting
 * population from previous-state snapshots, choosing the overlay icon, and playing either the work
 * animation or the idle look with tint, break timer and income timer. Actions pay through
 * spendResources, which marks the building under construction until finishTask or
 * finishDemolishTask runs.
 */
#region Using

using app;
using egypt;

using events;
using game.features;
using game.grid;
using ui;

using helpers;

using ni;
using ni.core;
using ni.events;
using ni.game.based;
using ni.game.based.flash;
using ni.game.gameresources.events;
using ni.game.logic;
using ni.time;
using ni.ui;
using ni.utils.calc;
using ni.utils.calc.context;
using ni.utils.color;
using ni.utils.debug;
using ni.utils.math;


using System;
using System.Collections.Generic;



using ni.serialization;
using ni.game.actions;
using ni.tween;
using ni.tween.ease;
using ni.@async;

using UnityEngine;
#endregion

namespace game
{
	/// <summary>
	/// Attached as a component to the level object built by create, and receives grid hover
	/// callbacks through onEnter and onLeave. Its repeating timers live in myJobs, which
	/// onDestroyEvent and finishDemolishTask cancel together.
	/// </summary>
	public class BuildingObject : BaseObject, IGridHover
    {
        #region Variables

        /// <summary>
        /// Shared by every building. setMaterialSettings only reads the settings it is given and
        /// copies their values into myCurrentMaterialSettings, so this instance is not modified
        /// here.
        /// </summary>
        private static readonly MaterialSettings myDefaultMaterialSettings = new MaterialSettings(Vector4.zero, Color.white);
        /// <summary>
        /// Returned by getBuildingLevelInfo for bare ground (floor -1) or a floor past the last
        /// defined level, so callers such as addResourceProducers get a level object instead of an
        /// index error.
        /// </summary>
        private static readonly BuildingLevelInfo myGroundInfo = new BuildingLevelInfo(null);

        /// <summary>
        /// Grid cell the building is anchored on, -1 until setBuildingInfo. prepareRoads treats
        /// this cell's row as the footprint's last row and its column as the first column.
        /// </summary>
        private int myCellIndex = -1;
        /// <summary>
        /// Zero-based floor index, -1 while the cell is still ground. Counter names, animation
        /// names and prefab suffixes use the one-based level floor + 1, so floor 0 maps to
        /// "level1", "job1" and "Smoke1".
        /// </summary>
        private int myFloor = -1;
        /// <summary>
        /// Each was... field holds the value seen on the previous applyCurrentState. Comparing each
        /// pair tells that method whether population has to be added back or removed.
        /// </summary>
        private bool myIsOwned = true;
        private bool myWasOwned = true;
        /// <summary>
        /// Holds the animation loop, break timer and income timer under names, so each can be
        /// cancelled and queued again without stacking a second copy.
        /// </summary>
        private readonly JobGroup myJobs = new JobGroup(true);

        private BuildingInfo myBuildingInfo;
        private GridObject myParentGrid;
        private FlashMovieClip myFlashClip;
        private FlashMovieClip myFlashClip1;

        private UIWindowBaseObject myResourceProducedPopup;
        /// <summary>
        /// Multiplier on base income that starts at 1; neighbours add or remove their share. For
        /// example, two adjoining bonuses of 0.1 give 1.2, so a base income of 50 becomes 60 before
        /// the other multipliers.
        /// </summary>
        private float myAdjoiningIncome = 1f;

        private UIBuildingWorkProgress myProgressbar;
        /// <summary>
        /// none means idle. Any other value makes isUnderConstruction true, and applyCurrentState
        /// then plays the work animation instead of the normal one.
        /// </summary>
        private EgyptBuildingWork.Enum myCurrentBuildingWork;
        private uint myCurrentBuildingWorkTime;

        private bool myColored;
        private bool myHasStatue;
        private bool myIsOccupied;
        private bool myWasOccupied;
        private bool myIsCataclism;
        private bool myIsBroken;
        private bool myWasBroken;
        private bool myIsSelling;
        private bool myIsBuying;

        private SpriteObject myIcon;
        private Vector3 myIconPos;

        /// <summary>
        /// Income progress rises by 5 per tick up to 100, and break progress falls from 100 to 0.
        /// Both are reset in addResourceProducers and read through their getters.
        /// </summary>
        private int myIncomeProgress;
        private int myBreakProgress;
        /// <summary>
        /// myAdjoiningPeople accumulates neighbour population bonuses and is written into
        /// floor.people.adjoining.plus. myMovedOutPeople remembers the floor population removed
        /// when the building stopped working, so the same amount is added back when it resumes.
        /// </summary>
        private int myAdjoiningPeople;
        private int myMovedOutPeople;

        private Material myMaterial;
        private Material myMaterial1;
        /// <summary>
        /// Last colour requested for the building. It is kept even while hovering so onLeave can
        /// re-apply it; the hover settings replace it only when writing to the materials.
        /// </summary>
        private MaterialSettings myCurrentMaterialSettings = new MaterialSettings(Vector4.zero, Color.white);
        private MaterialSettings myHoverMaterialSettings = new MaterialSettings(new Vector4(SystemConstants.HoverColorOffsetRed, SystemConstants.HoverColorOffsetGreen, SystemConstants.HoverColorOffsetBlue, 0), ColorUtil.fromHex(SystemConstants.HoverColorMultiplier));
        private MaterialSettings mySoldMaterialSettings = new MaterialSettings(new Vector4(EgyptSourcesConstants.SoldBuildingColorOffsetRed, EgyptSourcesConstants.SoldBuildingColorOffsetGreen, EgyptSourcesConstants.SoldBuildingColorOffsetBlue, 0), ColorUtil.fromHex(EgyptSourcesConstants.SoldBuildingColorMultiplier));
        private bool myIsHover;

        /// <summary>
        /// Snapshot of the floor's upgrade operations taken in setUpgradeLevel. reportCurrentValues
        /// returns it while the live values are not in effect.
        /// </summary>
        private List<CalcVarOperation> myCurrentValues;
        private List<EgyptPathNode> myBuildingRoads;
        private List<EgyptPathNode> myBuildingFaceRoads;
        /// <summary>
        /// Node indices of the face roads, kept next to myBuildingFaceRoads so that isFaceRoad is a
        /// set lookup. prepareRoads fills all three road collections together.
        /// </summary>
        private HashSet<int> myFaceRoards;

        /// <summary>
        /// Each action is built on first request and then reused, so every caller gets the same
        /// ActionBase instance.
        /// </summary>
        private ActionBase myUpgradeAction;
        private ActionBase myFrescoAction;
        private ActionBase myDemolishAction;
        private ActionBase myRepairAction;
        private ActionBase myStatueAction;
        private ActionBase mySellAction;
        private ActionBase myBuyAction;
        private ActionBase myGoAwayAction;

        private List<Person> myOccupants;

        #endregion

        /// <summary>
        /// After the base creation step, rebuilds the hover and sold tints from the current
        /// constant values.
        /// </summary>
        protected override void onCreated()
		{
			base.onCreated();

            myHoverMaterialSettings = new MaterialSettings(new Vector4(SystemConstants.HoverColorOffsetRed, SystemConstants.HoverColorOffsetGreen, SystemConstants.HoverColorOffsetBlue, 0), ColorUtil.fromHex(SystemConstants.HoverColorMultiplier));
            mySoldMaterialSettings = new MaterialSettings(new Vector4(EgyptSourcesConstants.SoldBuildingColorOffsetRed, EgyptSourcesConstants.SoldBuildingColorOffsetGreen, EgyptSourcesConstants.SoldBuildingColorOffsetBlue, 0), ColorUtil.fromHex(EgyptSourcesConstants.SoldBuildingColorMultiplier));
        }

        #region Init

        public BaseObject getGates()
        {
            return getChildByName<BaseObject>("Gates");
        }

        #endregion

        #region Adjoining

        /// <summary>
        /// The neighbour bonus is accumulated unconditionally but pushed into the calc context only
        /// while the building is owned, unbroken and unoccupied. Otherwise
        /// correctAddingMovedOutPeople pushes the accumulated total once the building resumes.
        /// </summary>
        public void addAdjoiningPeople(int people)
        {
            myAdjoiningPeople += people;
            if (!myIsBroken && !myIsOccupied && myIsOwned)
            {
                setAdjoiningPeople();
            }
        }

        public void removeAdjoiningPeople(int people)
        {
            myAdjoiningPeople -= people;
            if (!myIsBroken && !myIsOccupied && myIsOwned)
            {
                setAdjoiningPeople();
            }
        }

        /// <summary>
        /// Rolls back the current floor's upgradable operations, writes the new neighbour count
        /// into the input variable, and commits the floor again, so values derived from that
        /// variable are re-applied with the new count.
        /// </summary>
        private void setAdjoiningPeople()
        {
            myBuildingInfo.rollbackUpgradable(myFloor);
            CalcVarBase adjoiningVar = myBuildingInfo.myCalcVarsContext.getVariable("floor.people.adjoining.plus");
            adjoiningVar.setValue(myAdjoiningPeople);
            myBuildingInfo.commitUpgradable(myFloor);
        }

        /// <summary>
        /// Получить дистанцию, на которой действуют бонусы улучшения зданий
        /// </summary>
        /// <returns></returns>
        public int getAdjoiningBonusDistance()
        {
            return EgyptSourcesConstants.BonusHouseCoverDistance;
        }

        #endregion

        #region Progress

        public int getIncomeProgress()
        {
            return myIncomeProgress;
        }

        public int getBreakProgress()
        {
            return myBreakProgress;
        }

        /// <summary>
        /// Wraps the multiplier change in the same rollback and commit of the floor as
        /// setAdjoiningPeople. _getIncomeLevel reads the new multiplier on the next income pulse.
        /// </summary>
        public void addAdjoiningIncome(float incomeMul)
        {
            myBuildingInfo.rollbackUpgradable(myFloor);
            myAdjoiningIncome += incomeMul;
            myBuildingInfo.commitUpgradable(myFloor);
        }

        public void removeAdjoiningIncome(float incomeMul)
        {
            myBuildingInfo.rollbackUpgradable(myFloor);
            myAdjoiningIncome -= incomeMul;
            myBuildingInfo.commitUpgradable(myFloor);
        }

        /// <summary>
        /// Reads the building type's configured bonus, not this instance's accumulated totals.
        /// showHover uses this check and the income one to decide whether there is a bonus area to
        /// draw.
        /// </summary>
        public bool hasInfluenceOnAdjoiningPeople()
        {
            return myBuildingInfo.myAdjoiningPeople != 0;
        }

        public bool hasInfluenceOnAdjoiningIncome()
        {
            return myBuildingInfo.myAdjoiningIncome != 0;
        }

        #endregion

        #region Curr Work

        /// <summary>
        /// Only records the work kind and its duration; nothing visible changes until
        /// applyCurrentState runs. spendResources calls this after paying, and finishTask resets it
        /// to none.
        /// </summary>
        public void setUnderConstruction(EgyptBuildingWork.Enum value, uint jobTime = 0)
        {
            myCurrentBuildingWork = value;
            myCurrentBuildingWorkTime = jobTime;
        }

        public bool isUnderConstruction()
        {
            return myCurrentBuildingWork != EgyptBuildingWork.Enum.none;
        }

        public bool isSellingOrBuying()
        {
            return myIsBuying || myIsSelling;
        }

        /// <summary>
        /// Вернуть отчетное значение текущих показателей
        /// </summary>
        /// <returns>Значения</returns>
        public List<CalcVarOperation> reportCurrentValues()
        {
            // When the building is sold, broken or occupied, the snapshot from setUpgradeLevel is
            // returned instead of the live operations. That snapshot is null if no floor was ever
            // set. A cataclism alone does not switch to the snapshot.
            if (isOwned() == false || isBroken() || isOccupied())
            {
                return myCurrentValues;
            }

            return getBuildingInfo().getUpgradableOperations(getUpgradeLevel());
        }

        #endregion

        #region Level

        /// <summary>
        /// Moves to a new floor and keeps counters in step. First completion (from -1) commits
        /// "create" and fires created events. Then the old floor is rolled back and the new one
        /// committed. Going from floor 0 to 1 decrements the "level1" current counters and
        /// increments the "level2" current and created counters. Upgrade events carry the floor
        /// index, not the level: that step fires "buildingUpgrade:1:Any", and first completion
        /// fires "buildingUpgrade:0:Any" along with the created events.
        /// </summary>
        public void setUpgradeLevel(int upgradeLevel)
        {
            //Если это завершение строительства, то коструктор, инкремент алтарей и прочее
            if (myFloor == -1 && upgradeLevel != -1)
            {
                // Scales the favor change produced by committing "create". With favor 100 before,
                // 110 after and a multiplier of 1.5, the extra increment is 10 × 0.5 = 5, so favor
                // ends at 115. finishDemolishTask applies the mirror adjustment on rollback.
                int favorBefore = TypeConvert.asInt(Core.logicManager.getVariable("favor").getValue());
                myBuildingInfo.myCalcVarsContext.commit("create");
                if (CityBuilderHelper.isScienceItemExplored(0) == true &&
                    (getBuildingInfo().myGroup == EgyptBuildingGroups.Enum.religion))
                {
                    int favorAfter = TypeConvert.asInt(Core.logicManager.getVariable("favor").getValue());
                    float favorMultiplier = TypeConvert.asFloat(Core.logicManager.getVariable("science.religion.building.favor.multiplier").getValue());
                    Core.logicManager.getVariable("favor").inc((favorAfter - favorBefore) * (favorMultiplier - 1));
                }

                Core.logicManager.getVariable("global." + myBuildingInfo.myType + ".created.counter").inc(1);
                Core.logicManager.getVariable("global.all.created.counter").inc(1);
                
                Core.logicManager.getVariable("global.all.current.counter").inc(1);
                
                // The buildings manager receives the event directly, before it is broadcast to
                // other listeners through the event router.
                BuildingCreatedEvent createdEvent = new BuildingCreatedEvent(this);
                EgyptBootManager.getBuildingsManager().onBuildingCreated(createdEvent);
                Core.eventRouter.fireEvent(createdEvent);
                
                Core.eventRouter.fireEvent(new ActionEvent("buildingCreated:Any", this));
                Core.eventRouter.fireEvent(new ActionEvent("buildingCreated:" + myBuildingInfo.myType, this));
            }

            //Если ранее был уровень, то здесь откатываем
            if (myFloor != -1)
            {
                myBuildingInfo.rollbackUpgradable(myFloor);
            }

            myFloor = upgradeLevel;
            myBuildingInfo.commitUpgradable(myFloor);

            // Runs after myFloor is updated, so "level" + myFloor names the previous level. On
            // first completion myFloor is 0 and nothing is decremented.
            if (myFloor > 0)
            {
                Core.logicManager.getVariable("global." + myBuildingInfo.myType + ".level" + myFloor + ".current.counter").dec(1);
                Core.logicManager.getVariable("global.all.level" + myFloor + ".current.counter").dec(1);
            }

            //Только если получился новый уровень
            if (myFloor > -1)
            {
                Core.logicManager.getVariable("global." + myBuildingInfo.myType + ".level" + (myFloor + 1) + ".current.counter").inc(1);
                Core.logicManager.getVariable("global.all.level" + (myFloor + 1) + ".current.counter").inc(1);
                Core.logicManager.getVariable("global." + myBuildingInfo.myType + ".level" + (myFloor + 1) + ".created.counter").inc(1);
                Core.logicManager.getVariable("global.all.level" + (myFloor + 1) + ".created.counter").inc(1);

                Core.eventRouter.fireEvent(new ActionEvent("buildingUpgrade:Any", this));

                Core.eventRouter.fireEvent(new ActionEvent("buildingUpgrade:" + myBuildingInfo.myType, this));
                Core.eventRouter.fireEvent(new ActionEvent("buildingUpgrade:" + myFloor + ":Any", this));
                Core.eventRouter.fireEvent(new ActionEvent("buildingUpgrade:" + myFloor + ":" + myBuildingInfo.myType, this));
            }

            // The test facade evaluates the floor's upgrade operations on their own. The resulting
            // list is the snapshot that reportCurrentValues falls back to.
            if (myFloor != -1)
            {
                ICalcVarContext testFacade = getBuildingInfo().createTestFacade(myFloor);
                myCurrentValues = testFacade.getOperations("upgrade");
            }
        }

        public int getUpgradeLevel()
        {
            return myFloor;
        }

        #endregion
        
        #region Colored

        /// <summary>
        /// Setting false only clears the flag; no fresco operations are undone and no counters
        /// change. Each call with true applies the fresco to the current floor and increments the
        /// per-type and per-level fresco counters again.
        /// </summary>
        public void setColored(bool isColored)
        {
            myColored = isColored;
            if (myColored == true)
            {
                myBuildingInfo.setFresco(myFloor);
                Core.logicManager.getVariable("global." + myBuildingInfo.myType + ".fresco.counter").inc(1);
                Core.logicManager.getVariable("global." + myBuildingInfo.myType + ".level" + (myFloor + 1) + ".fresco.counter").inc(1);
                Core.logicManager.getVariable("global.all.level" + (myFloor + 1) + ".fresco.counter").inc(1);

                Core.eventRouter.fireEvent(new ActionEvent("buildingColored:Any", this));
                Core.eventRouter.fireEvent(new ActionEvent("buildingColored:" + myBuildingInfo.myType, this));
            }
        }

        public bool isColored()
        {
            return myColored;
        }

        #endregion
        
        #region Statue

        /// <summary>
        /// The bust rise animation plays only when the flag changes from false to true. The statue
        /// counters and events follow every call with true, including a repeated one.
        /// </summary>
        public void setHasStatue(bool hasStatue)
        {
            if (myHasStatue != hasStatue && hasStatue == true)
            {
                processStatueBust(true);
            }

            myHasStatue = hasStatue;
            if (myHasStatue == true)
            {
                Core.logicManager.getVariable("global." + myBuildingInfo.myType + ".statue.counter").inc(1);
                Core.logicManager.getVariable("global.all.statue.counter").inc(1);
                Core.logicManager.getVariable("global." + myBuildingInfo.myType + ".level" + (myFloor + 1) + ".statue.counter").inc(1);
                Core.logicManager.getVariable("global.all.level" + (myFloor + 1) + ".statue.counter").inc(1);

                Core.eventRouter.fireEvent(new ActionEvent("buildingStatue:Any", this));
                Core.eventRouter.fireEvent(new ActionEvent("buildingStatue:" + myBuildingInfo.myType, this));
            }
        }

        public bool hasStatue()
        {
            return myHasStatue;
        }

        #endregion

        #region Sold

        public void setOwned(bool owned)
        {
            myIsOwned = owned;
        }

        public void setWasOwned(bool wasOwned)
        {
            myWasOwned = wasOwned;
        }

        public bool isOwned()
        {
            return myIsOwned;
        }

        #endregion

        #region Cata

        /// <summary>
        /// Passes repairing as false, so the end of a cataclism is not counted as a repair.
        /// </summary>
        public void setCataclism(bool cataclism)
        {
            myIsCataclism = cataclism;
            setWorking(!myIsCataclism, false);
        }

        #endregion

        #region Busy

        /// <summary>
        /// Calls with an unchanged value return early, so the dimming tween and the bandit job do
        /// not start twice. On occupation, a job 100 ms later asks the bandits exchange for
        /// BanditsPerBuilding workers with OccupationBuildingFeature and an int.MaxValue duration.
        /// </summary>
        public void setOccupied(bool occupied)
        {
            if (myIsOccupied == occupied)
            {
                return;
            }
            myIsOccupied = occupied;
            setWorking(!myIsOccupied, false);

            if (myIsOccupied == true)
            {
                Core.jobProcessor.queueJob(100, delegate()
                {
                    EgyptCore.banditsLaborExchange.addJob(new WorkersJobEvent(EgyptSourcesConstants.BanditsPerBuilding, myBuildingInfo, this, typeof(OccupationBuildingFeature), int.MaxValue, myCellIndex));
                }, "sendBandits");
            }
        }

        public bool isOccupied()
        {
            return myIsOccupied;
        }

        #endregion
        
        #region Working

        public bool isCataclism()
        {
            return myIsCataclism;
        }

        /// <summary>
        /// Working means none of broken, occupied or cataclism. Ownership is checked separately by
        /// the callers that need it.
        /// </summary>
        public bool isWorking()
        {
            return !myIsBroken && !myIsOccupied && !myIsCataclism;
        }

        /// <summary>
        /// Stopping work starts a dimming tween on the colour multiplier. Resuming only updates
        /// counters, and only when the cause was a repair. The tint itself is restored later by
        /// applyMaterial through applyCurrentState.
        /// </summary>
        private void setWorking(bool isWorking, bool repairing)
        {
            if (isWorking != true)
            {
                TweenChain chain = new TweenChain()
                    .chain(new Tween(1.5f, 1f, 0.8f, EaseQuadratic.easeOut, delegate(object value)
                    {
                        try
                        {
                            // Multiplying white by the value would scale alpha too, so alpha is
                            // forced back to 1 and only brightness changes. The first step fades
                            // from 1 to 0.8 over 1.5 s; the chained steps flicker up and down and
                            // settle at 0.55.
                            Color myColor = Color.white * (float)value;
                            myColor.a = 1f;
                            myCurrentMaterialSettings.myColor = myColor;
                            setMaterialSettings(myCurrentMaterialSettings);
                        }
                        catch (MissingReferenceException e)
                        {
                            throw e;
                        }
                    }))
                    .chain(0.2f, 1.2f)
                    .chain(1.3f, 0.75f, EaseQuadratic.easeOut)
                    .chain(0.2f, 1.15f)
                    .chain(1.1f, 0.7f, EaseQuadratic.easeOut)
                    .chain(0.2f, 1.1f)
                    .chain(1f, 0.65f, EaseQuadratic.easeOut)
                    .chain(0.2f, 1.05f)
                    .chain(1.5f, 0.55f, EaseQuadratic.easeOut);

                // A cataclism adds a final step back to 1.05, so the building ends bright rather
                // than dimmed.
                if (isCataclism() == true)
                {
                    chain.chain(1.5f, 1.05f);
                }

                // The tween is destroyed together with the object, so its callback does not write
                // to a material that no longer exists.
                ITween tween = TweenEngine.addTween(chain);
                addDestroyHandler(delegate
                {
                    tween.destroy();
                });
            }
            else if (repairing == true)
            {
                Core.logicManager.getVariable("global." + myBuildingInfo.myType + ".repair.counter").inc(1);
                Core.logicManager.getVariable("global.all.repair.counter").inc(1);
                Core.logicManager.getVariable("global." + myBuildingInfo.myType + ".level" + (myFloor + 1) + ".repair.counter").inc(1);
                Core.logicManager.getVariable("global.all.level" + (myFloor + 1) + ".repair.counter").inc(1);
            }
        }

        /// <summary>
        /// Only a real change does anything. Because repairing is passed as true to setWorking,
        /// going from broken to fixed increments the repair counters.
        /// </summary>
        public void setBroken(bool isBroken)
        {
            if (myIsBroken != isBroken)
            {
                myIsBroken = isBroken;
                setWorking(!myIsBroken, true);

                if (myIsBroken == true)
                {
                    Core.eventRouter.fireEvent(new ActionEvent("buildingBroken:Any", this));
                    Core.eventRouter.fireEvent(new ActionEvent("buildingBroken:" + myBuildingInfo.myType, this));
                }
                else
                {
                    Core.eventRouter.fireEvent(new ActionEvent("buildingFixed:Any", this));
                    Core.eventRouter.fireEvent(new ActionEvent("buildingFixed:" + myBuildingInfo.myType, this));
                }
            }
        }

        public bool isBroken()
        {
            return myIsBroken;
        }

        #endregion

        #region Roads

        /// <summary>
        /// Splits the passable path nodes under the footprint into face roads and the rest. The
        /// anchor cell sits in the footprint's last row, so the first row is pathY = row − length +
        /// 1. Face roads are the whole first row plus the last column below it. Example: grid width
        /// 10, cellIndex 23, width 2, length 3 gives pathX 3 and pathY 0; face roads are (3,0),
        /// (4,0), (4,1), (4,2), and the others are (3,1), (3,2). A footprint past the grid edge
        /// throws IndexOutOfRangeException.
        /// </summary>
        private void prepareRoads()
        {
            myBuildingFaceRoads = new List<EgyptPathNode>();
            myBuildingRoads = new List<EgyptPathNode>();
            myFaceRoards = new HashSet<int>();

            int width = myBuildingInfo.myWidth;
            int length = myBuildingInfo.myLength;

            int pathX = myCellIndex % WorkerBaseFeature.myPathNodes.GetLength(0);
            int pathY = myCellIndex / WorkerBaseFeature.myPathNodes.GetLength(0) - length + 1;

            for (int i = pathX; i < pathX + width; i++)
            {
                EgyptPathNode node = WorkerBaseFeature.myPathNodes[i, pathY];
                if (node.isPassableForWork())
                {
                    myBuildingFaceRoads.Add(node);
                    myFaceRoards.Add(node.index);
                }
            }

            for (int i = pathY + 1; i < pathY + length; i++)
            {
                EgyptPathNode node = WorkerBaseFeature.myPathNodes[pathX + width - 1, i];
                if (node.isPassableForWork())
                {
                    myBuildingFaceRoads.Add(node);
                    myFaceRoards.Add(node.index);
                }
            }

            // Collects every other passable cell of the footprint, skipping those already taken as
            // face roads.
            for (int x = pathX; x < pathX + width; ++x)
                for (int y = pathY; y < pathY + length; ++y)
                {
                    EgyptPathNode node = WorkerBaseFeature.myPathNodes[x, y];
                    if (node.isPassableForWork() && !myFaceRoards.Contains(node.index))
                    {
                        myBuildingRoads.Add(node);
                    }
                }
        }

        /// <summary>
        /// Roads are computed once on first use and cached, so later changes to node passability
        /// are not picked up. The argument is compared against path node indices.
        /// </summary>
        public bool isFaceRoad(int cellIndex)
        {
            if (myBuildingFaceRoads == null)
            {
                prepareRoads();
            }

            return myFaceRoards.Contains(cellIndex);
        }

        public List<EgyptPathNode> getBuildingFaceRoads()
        {
            if (myBuildingFaceRoads == null)
            {
                prepareRoads();
            }

            // Returns a copy so callers cannot change the cached list.
            return new List<EgyptPathNode>(myBuildingFaceRoads);
        }

        public List<EgyptPathNode> getBuildingRoads()
        {
            if (myBuildingRoads == null)
            {
                prepareRoads();
            }

            return new List<EgyptPathNode>(myBuildingRoads);
        }

        #endregion

        #region Info

        /// <summary>
        /// Must run before anything that reads myBuildingInfo; create calls it straight after
        /// adding the component.
        /// </summary>
        public void setBuildingInfo(BuildingInfo buildingInfo, GridObject parentGrid, int cellIndex)
        {
            myBuildingInfo = buildingInfo;
            myCellIndex = cellIndex;
            myParentGrid = parentGrid;
        }

        public int getCellIndex()
        {
            return myCellIndex;
        }

        public BuildingInfo getBuildingInfo()
        {
            return myBuildingInfo;
        }

        /// <summary>
        /// Guard throws when BuildingInfo is missing. Otherwise, floor -1 or a floor beyond the
        /// defined levels yields the shared ground info.
        /// </summary>
        public BuildingLevelInfo getBuildingLevelInfo()
        {
            BuildingInfo buildingInfo = getBuildingInfo();
            Guard.NullArgument(buildingInfo, "buildingInfo");
            
            if (myFloor == -1 || myFloor >= buildingInfo.myLevels.Length)
            {
                return myGroundInfo;
            }

            return buildingInfo.myLevels[myFloor];
        }

        #endregion

        #region Logic

        /// <summary>
        /// Only bare, idle ground is checked. While work is running or a floor exists, any
        /// combination of flags is accepted.
        /// </summary>
        private void guardForInternalState()
        {
            if (isUnderConstruction() == false && myFloor == -1)
            {
                if (myIsBroken == true)
                {
                    throw new InvalidOperationException("Ground cannot be broken");
                }
                if (myIsOccupied == true)
                {
                    throw new InvalidOperationException("Ground cannot be occupied");
                }
                if (myIsCataclism == true)
                {
                    throw new InvalidOperationException("Ground cannot be under cataclism");
                }
                if (myColored == true)
                {
                    throw new InvalidOperationException("Ground cannot be colored");
                }
                if (myHasStatue == true)
                {
                    throw new InvalidOperationException("Ground cannot have statue");
                }
            }
        }

        /// <summary>
        /// Hides the status icon and starts the progress bar for the work time; the second argument
        /// is false only for demolishing. Each work kind picks its animation from the level number,
        /// while statue, repair and rescue play none. Any other work value throws.
        /// </summary>
        private void applyUnderConstruction()
        {
            getProgressbar().startWorkProgressTween(myCurrentBuildingWorkTime, myCurrentBuildingWork != EgyptBuildingWork.Enum.demolishing);

            getIcon().setActive(false);
            switch (myCurrentBuildingWork)
            {
                case EgyptBuildingWork.Enum.demolishing:
                {
                    processFloorPrefabs(false);

                    if (myHasStatue == true)
                    {
                        processStatueBust(false);
                    }

                    startAnimation("demolishing" + (myFloor + 1), myCurrentBuildingWorkTime);
                } break;
                case EgyptBuildingWork.Enum.upgrading:
                {
                    processFloorPrefabs(false);

                    // Upgrading an existing floor splits the time: half for demolishing the old
                    // look, half for building the next. 10000 ms gives 5000 + 5000, and 9999 gives
                    // 4999 + 4999 through unsigned division. Floor 0 plays "demolishing1" then
                    // "upgrade2"; from ground only "upgrade1" plays, for the full time.
                    if (myFloor != -1)
                    {
                        startAnimation("demolishing" + (myFloor + 1), myCurrentBuildingWorkTime / 2, delegate()
                        {
                            startAnimation("upgrade" + (myFloor + 2), myCurrentBuildingWorkTime / 2);
                        });
                    }
                    else
                    {
                        startAnimation("upgrade" + (myFloor + 2), myCurrentBuildingWorkTime);
                    }
                } break;
                case EgyptBuildingWork.Enum.coloring:
                {
                    startAnimation("colored" + (myFloor + 1), myCurrentBuildingWorkTime);
                } break;
                case EgyptBuildingWork.Enum.statuing:
                case EgyptBuildingWork.Enum.repairing:
                case EgyptBuildingWork.Enum.rescueing:
                {
                    // None
                } break;
                default:
                {
                    throw new InvalidOperationException("Unknown job under building");
                }
            }
        }

        /// <summary>
        /// Cancels any pending loop first, so repeated calls keep a single one. After a wait of
        /// rndInt() % 10000 + 5000 ms (5000 to 14999 for a non-negative random value), it plays
        /// "job" plus the level for 10000 ms, and the end callback schedules the next round. The
        /// loop stops once work starts, because both the scheduler and the delayed job check
        /// isUnderConstruction.
        /// </summary>
        private void jobAnimation()
        {
            myJobs.cancelJob("jobAnimation");
            if (isUnderConstruction() == true)
            {
                return;
            }

            myJobs.queueJob(NIMathUtils.rndInt() % 10000 + 5000, delegate()
            {
                if (isUnderConstruction() == false)
                {
                    string animationName = "job" + (myFloor + 1);
                    startAnimation(animationName, 10000, delegate()
                    {
                        jobAnimation();
                    });
                }
            }, "jobAnimation");
        }

        /// <summary>
        /// The job loop starts only when the clip has a sequence for it. The idle colored or level
        /// sequence is started right after and plays until the loop's first delay ends.
        /// </summary>
        private void applyAnimation()
        {
            if (myFloor == -1)
            {
                startAnimation("ground");
            }
            else
            {
                string jobName = "job" + (myFloor + 1);
                int index = getFlashClip().getSequenceIndex(jobName);
                if (index != -1)
                {
                    jobAnimation();
                }

                if (myColored == true)
                {
                    startAnimation("colored" + (myFloor + 1));
                }
                else
                {
                    startAnimation("level" + (myFloor + 1));
                }
            }
        }

        /// <summary>
        /// Order matters here. Ground resets to default, a sold building gets the sold tint even
        /// when broken, and a broken, occupied or cataclism-hit building keeps the dimmed tint left
        /// by setWorking's tween.
        /// </summary>
        private void applyMaterial()
        {
            if (myFloor == -1)
            {
                setMaterialSettings(myDefaultMaterialSettings);
                return;
            }

            if (myIsOwned == false)
            {
                setMaterialSettings(mySoldMaterialSettings);
                return;
            }

            if (myIsBroken || myIsOccupied || myIsCataclism)
            {
                return;
            }

            setMaterialSettings(myDefaultMaterialSettings);
        }

        /// <summary>
        /// Adds back the population removed earlier and, unless auto created, restores the per-type
        /// and per-level current counters. Nothing happens unless the building is owned, unbroken
        /// and unoccupied, so a building repaired while still sold gets nothing back here.
        /// </summary>
        private void correctAddingMovedOutPeople(bool checkAsAutoCreated)
        {
            if (!myIsBroken && !myIsOccupied && myIsOwned)
            {
                myAdjoiningPeople += myMovedOutPeople;
                setAdjoiningPeople();

                if (myFloor > -1 && !checkAsAutoCreated)
                {
                    Core.logicManager.getVariable("global." + myBuildingInfo.myType + ".current.counter").inc(1);
                    Core.logicManager.getVariable("global." + myBuildingInfo.myType + ".level" + (myFloor + 1) + ".current.counter").inc(1);

                    Core.logicManager.getVariable("global.all.level" + (myFloor + 1) + ".current.counter").inc(1);
                }
            }
        }

        /// <summary>
        /// Reads the floor's current population into myMovedOutPeople before subtracting it, so the
        /// matching add later restores exactly that amount. If the floor has no people variable,
        /// nothing is subtracted and no counters change.
        /// </summary>
        private void correctRemovingMovedOutPeople(bool checkAsAutoCreated)
        {
            CalcVarBase peopleVar = myBuildingInfo.myCalcVarsContext.getVariable("floor.people");
            if (peopleVar == null)
            {
                return;
            }
            myMovedOutPeople = TypeConvert.asInt(peopleVar.getValue());

            myAdjoiningPeople -= myMovedOutPeople;
            setAdjoiningPeople();

            if (myFloor > -1 && !checkAsAutoCreated)
            {
                Core.logicManager.getVariable("global." + myBuildingInfo.myType + ".current.counter").dec(1);
                Core.logicManager.getVariable("global." + myBuildingInfo.myType + ".level" + (myFloor + 1) + ".current.counter").dec(1);

                Core.logicManager.getVariable("global.all.level" + (myFloor + 1) + ".current.counter").dec(1);
            }
        }

        /// <summary>
        /// Compares each flag with its previous value. Gaining ownership, being repaired or being
        /// freed sets shouldAdd; losing ownership, breaking or being occupied each count one
        /// removal. Removal runs when exactly one of those happened, or when auto created and any
        /// did. Example: an owned, working building that breaks has removeCount 1, so its
        /// population is removed; when it is repaired, shouldAdd puts the population back.
        /// </summary>
        public void applyCurrentState(bool checkAsAutoCreated = false)
        {
            guardForInternalState();
            // Timers are stopped first and restarted at the end only when no work is running, so a
            // building under construction neither breaks nor produces income.
            removeResourceProducers();

            bool shouldAdd = false;
            int removeCount = 0;

            if (myIsOwned == true && myWasOwned == false)
            {
                shouldAdd = true;
            }
            else if (myIsOwned == false && myWasOwned == true)
            {
                removeCount++;
            }

            if (myIsBroken == true && myWasBroken == false)
            {
                removeCount++;
            }
            else if (myIsBroken == false && myWasBroken == true)
            {
                shouldAdd = true;
            }

            if (myIsOccupied == true && myWasOccupied == false)
            {
                removeCount++;
            }
            else if (myIsOccupied == false && myWasOccupied == true)
            {
                shouldAdd = true;

                Core.eventRouter.fireEvent(new ActionEvent("buildingFreed:Any", this));
                Core.eventRouter.fireEvent(new ActionEvent("buildingFreed:" + myBuildingInfo.myType, this));
                Core.logicManager.getVariable("global.all.rescue.counter").inc(1);
            }

            // With checkAsAutoCreated, an unchanged building counts as added, and both correct
            // methods skip the current counters.
            if (shouldAdd || (checkAsAutoCreated && removeCount == 0))
            {
                correctAddingMovedOutPeople(checkAsAutoCreated);
            }
            if (removeCount == 1 || (checkAsAutoCreated && removeCount > 0))
            {
                correctRemovingMovedOutPeople(checkAsAutoCreated);
            }

            // Snapshots are taken here, so the next call reacts only to changes made after this
            // one.
            myWasOwned = myIsOwned;
            myWasBroken = myIsBroken;
            myWasOccupied = myIsOccupied;

            // Icon priority is: selling shows the gold progress bar, then the sold, occupied and
            // broken icons in that order. While an unowned building is being bought, the sold icon
            // stays up.
            if (myIsSelling)
            {
                getProgressbar().setIcon("gold_icon32");
                getProgressbar().resetValue();
                getProgressbar().setPosition(this);
                getProgressbar().setActive(true);
            }
            else if (!myIsOwned)
            {
                setIcon("Textures/ui/icons/sold_64");
                getIcon().setActive(true);
            }
            else if (myIsOccupied)
            {
                setIcon("Textures/ui/icons/occupied_64");
                getIcon().setActive(true);
            }
            else if (myIsBroken)
            {
                setIcon("Textures/ui/icons/broken_64");
                getIcon().setActive(true);
            }
            else
            {
                getIcon().setActive(false);
            }

            if (isUnderConstruction() == true)
            {
                applyUnderConstruction();
            }
            else
            {
                processFloorPrefabs(true);
                applyAnimation();
                applyMaterial();
                addResourceProducers();
            }
        }

        /// <summary>
        /// Created once and owned by this building. It is parented here, moved to z = -1 with x and
        /// y kept, put on the building's layer, and removed from the window manager when the
        /// building is destroyed.
        /// </summary>
        private UIBuildingWorkProgress getProgressbar()
        {
            if (myProgressbar == null)
            {
                myProgressbar = Core.windowManager.createAsControl<UIBuildingWorkProgress>("Data/Windows/BuildingProgressbar");
                myProgressbar.loadFromFile("Data/Windows/BuildingProgressbar");
                addChild(myProgressbar);
                myProgressbar.transform.position = new Vector3(
                    myProgressbar.transform.position.x,
                    myProgressbar.transform.position.y, -1);
                BaseObject.setLayerDeep(myProgressbar.transform, gameObject.layer);
                addDestroyHandler(delegate
                {
                    Core.windowManager.removeWindow(myProgressbar);
                });
            }

            return myProgressbar;
        }

        /// <summary>
        /// Uses an IconPlace child when the prefab has one; otherwise creates a sprite beside the
        /// flash clip at local z -0.5. The starting position is stored as the centre for the
        /// bobbing in updateIcon.
        /// </summary>
        private SpriteObject getIcon()
        {
            if (myIcon == null)
            {
                myIcon = getChildByName<SpriteObject>("IconPlace");
                if (myIcon == null)
                {
                    myIcon = createObject<SpriteObject>();
                    myIcon.setParent(getFlashClip().transform.parent);
                    myIcon.transform.localPosition = new Vector3(0, 0, -0.5f);
                }

                myIconPos = myIcon.transform.localPosition;
            }
            return myIcon;
        }

        private void setIcon(string path)
        {
            getIcon().setSprite(path);
        }

        /// <summary>
        /// Moves the icon along a figure-eight around its stored centre: x swings ±0.25 with cos(t)
        /// and y swings ±0.2 with sin(2t). It is skipped while time is paused, and runs every
        /// update once the icon exists, even if the icon is hidden.
        /// </summary>
        private void updateIcon()
        {
            if (myIcon != null && TimeManager.isPaused == false)
            {
                float offsetX = Mathf.Cos(TimeManager.realtimeSinceStartupForGameplay) / 4;
                float offsetY = Mathf.Sin(TimeManager.realtimeSinceStartupForGameplay * 2) / 5;

                myIcon.transform.localPosition = new Vector3(myIconPos.x + offsetX, myIconPos.y + offsetY, myIconPos.z);
            }
        }

        /// <summary>
        /// FloorPrefabs user data lists prefab base names separated by '/', such as "Smoke/Lamp",
        /// and each name gets the level number appended. Smoke is skipped once a low frame rate has
        /// been detected. The flag is processed whether or not the list exists.
        /// </summary>
        private void processFloorPrefabs(bool isUp)
        {
            string floorPrefabs = getFlashClip().getUserData("FloorPrefabs");

            if (floorPrefabs != null)
            {
                string[] prefabNames = floorPrefabs.Split('/');
                for (int i = 0; i < prefabNames.Length; i++)
                {
                    if (BaseBootManager.LowFPSDetected == true && prefabNames[i] == "Smoke")
                    {
                        continue;
                    }
                    processFloorPrefab(prefabNames[i], isUp);
                }
            }

            processFlag(isUp);
        }

        /// <summary>
        /// Going down removes the current level's instance. Going up removes the previous level's
        /// instance and creates the current one. At floor 1 with "Smoke", going up destroys Smoke1
        /// and creates Smoke2, and going down destroys Smoke2.
        /// </summary>
        private void processFloorPrefab(string prefabName, bool isUp)
        {
            if (isUp == false)
            {
                PrefabObject prefabFloor = getChildByName<PrefabObject>(prefabName + (myFloor + 1));
                if (prefabFloor != null && prefabFloor.getPrefabInstance() != null)
                {
                    prefabFloor.destroyPrefabInstance();
                }
            }
            else
            {
                PrefabObject prefab = getChildByName<PrefabObject>(prefabName + myFloor);
                if (prefab != null && prefab.getPrefabInstance() != null)
                {
                    prefab.destroyPrefabInstance();
                }
                prefab = getChildByName<PrefabObject>(prefabName + (myFloor + 1));
                if (prefab != null && prefab.getPrefabInstance() == null)
                {
                    prefab.createPrefab();
                }
            }
        }

        /// <summary>
        /// Plays the flag transition for 1000 ms. Example: with BuildingFlag data "flag" at level 2
        /// going up, it plays "flagUp2" and then the idle "flag2", with sorting order raised 20
        /// over its grid value. Going down hides the clip afterwards. Without BuildingFlag data,
        /// the prefab is created but not animated.
        /// </summary>
        private void processFlag(bool isUp)
        {
			string suffix = "Down";
            if (isUp)
            {
				suffix = "Up";
            }

			PrefabObject prefabFlag = getChildByName<PrefabObject>("BuildingFlag" + (myFloor + 1));
            if (prefabFlag != null)
            {
                if (prefabFlag.getPrefabInstance() == null)
                {
                    prefabFlag.createPrefab();
                }

				string buildingFlag = getFlashClip().getUserData("BuildingFlag");
                if (buildingFlag != null)
                {
					FlashMovieClipHolder clip = new FlashMovieClipHolder(prefabFlag.getPrefabInstance<GAF.Core.GAFMovieClip>());
					clip.playAndStop(buildingFlag + suffix + (myFloor + 1), 1000, delegate()
                    {
						if (isUp)
                        {
							clip.playAndStop(buildingFlag + (myFloor + 1), 0);
                            prefabFlag._setSortingOrderWithCaching(LevelManager.fixZOrderOnGridlayer(prefabFlag) + 20);
                        }
                        else
                        {
							clip.getGAFClip().gameObject.SetActive(false);
                        }
                    }, false);
                    addDestroyHandler(delegate
                    {
                        clip.cancelAnimationChanger();
                    });
                }
            }
        }

        /// <summary>
        /// Follows the same pattern as processFlag with fixed sequence names. "housing" + suffix +
        /// 1 concatenates to "housingUp1" or "housingDown1", and the idle sequence is "housing1".
        /// </summary>
        private void processStatueBust(bool isUp)
        {
            string suffix = "Down";
            if (isUp)
            {
                suffix = "Up";
            }

            PrefabObject prefabStatueBust = getChildByName<PrefabObject>("BuildingBust");
            if (prefabStatueBust != null)
            {
                if (prefabStatueBust.getPrefabInstance() == null)
                {
                    prefabStatueBust.createPrefab();
                }

                FlashMovieClipHolder clip = new FlashMovieClipHolder(prefabStatueBust.getPrefabInstance<GAF.Core.GAFMovieClip>());
                clip.playAndStop("housing" + suffix + 1, 1000, delegate()
                {
                    if (isUp)
                    {
                        clip.playAndStop("housing" + 1, 0);
                        prefabStatueBust._setSortingOrderWithCaching(LevelManager.fixZOrderOnGridlayer(prefabStatueBust) + 20);
                    }
                    else
                    {
                        clip.getGAFClip().gameObject.SetActive(false);
                    }
                }, false);
                addDestroyHandler(delegate
                {
                    clip.cancelAnimationChanger();
                });
            }
        }

        #endregion

        /// <summary>
        /// Number of defined levels; the top floor index is this value minus one.
        /// </summary>
        public int getFloorsCount()
        {
            return myBuildingInfo.myLevels.Length;
        }

        #region Actions

        /// <summary>
        /// The first delegate queues the upgrade. The second is the availability check, which also
        /// requires the next level's price to be affordable.
        /// </summary>
        public ActionBase getUpgradeAction()
        {
            if (myUpgradeAction == null)
            {
                myUpgradeAction = new ActionBase(delegate
                {
                    queueTask(EgyptBuildingWork.Enum.upgrading, myCellIndex);
                }, delegate()
                {
                    return isActionEnabled(EgyptBuildingWork.Enum.upgrading) && isUnderConstruction() == false && isSellingOrBuying() == false && CityBuilderHelper.checkResources(getUpgradeResList());
                });
            }
            return myUpgradeAction;
        }

        /// <summary>
        /// Besides the common checks, requires a workshop to exist and the fresco price for the
        /// current floor to be affordable.
        /// </summary>
        public ActionBase getFrescoAction()
        {
            if (myFrescoAction == null)
            {
                myFrescoAction = new ActionBase(delegate
                {
                    queueTask(EgyptBuildingWork.Enum.coloring, myCellIndex);
                }, delegate()
                {
                    return isActionEnabled(EgyptBuildingWork.Enum.coloring) && isUnderConstruction() == false && isSellingOrBuying() == false && CityBuilderHelper.isThereWorkshop() && CityBuilderHelper.checkResources(getFrescoResList());
                });
            }
            return myFrescoAction;
        }

        /// <summary>
        /// BLOCK_DEMOLISHING is checked here as well as in isActionEnabled.
        /// </summary>
        public ActionBase getDemolishAction()
        {
            if (myDemolishAction == null)
            {
                myDemolishAction = new ActionBase(delegate
                {
                    queueTask(EgyptBuildingWork.Enum.demolishing, myCellIndex);
                }, delegate()
                {
                    return isActionEnabled(EgyptBuildingWork.Enum.demolishing) && isUnderConstruction() == false && isSellingOrBuying() == false && myBuildingInfo.BLOCK_DEMOLISHING == false && CityBuilderHelper.checkResources(getDemolishResList());
                });
            }
            return myDemolishAction;
        }

        public ActionBase getRepairAction()
        {
            if (myRepairAction == null)
            {
                myRepairAction = new ActionBase(delegate
                {
                    queueTask(EgyptBuildingWork.Enum.repairing, myCellIndex);
                }, delegate()
                {
                    return isActionEnabled(EgyptBuildingWork.Enum.repairing) && isUnderConstruction() == false && isSellingOrBuying() == false && CityBuilderHelper.checkResources(myBuildingInfo.getFixingResList(myFloor));
                });
            }
            return myRepairAction;
        }

        /// <summary>
        /// Besides the common checks, requires a quarry to exist.
        /// </summary>
        public ActionBase getStatueAction()
        {
            if (myStatueAction == null)
            {
                myStatueAction = new ActionBase(delegate
                {
                    queueTask(EgyptBuildingWork.Enum.statuing, myCellIndex);
                }, delegate()
                {
                    return isActionEnabled(EgyptBuildingWork.Enum.statuing) && isUnderConstruction() == false && isSellingOrBuying() == false && CityBuilderHelper.isThereQuarry() && CityBuilderHelper.checkResources(getStatueResList());
                });
            }
            return myStatueAction;
        }

        /// <summary>
        /// Selling has no resource check; sellBuilding pays out when its timer fires.
        /// </summary>
        public ActionBase getSellAction()
        {
            if (mySellAction == null)
            {
                mySellAction = new ActionBase(delegate
                {
                    sellBuilding();
                }, delegate()
                {
                    return isActionEnabled(EgyptBuildingWork.Enum.selling) && isUnderConstruction() == false && isSellingOrBuying() == false;
                });
            }
            return mySellAction;
        }

        /// <summary>
        /// Affordability is checked against the buying price, including the statue-buffed price
        /// when a statue is present.
        /// </summary>
        public ActionBase getBuyAction()
        {
            if (myBuyAction == null)
            {
                myBuyAction = new ActionBase(delegate
                {
                    buyBuilding();
                }, delegate()
                {
                    return isUnderConstruction() == false && isOwned() == false && CityBuilderHelper.checkResources(getBuyingResList()) && isSellingOrBuying() == false;
                });
            }
            return myBuyAction;
        }

        /// <summary>
        /// Pays the rescue price at once, with cellIndex -1 and a 10000 ms work time, which marks
        /// the building as rescueing. It then plays horn sounds at 0 and 3000 ms and posts
        /// SecurityPerBuilding guards with RescueBuildingFeature. If payment fails, none of this
        /// happens.
        /// </summary>
        public ActionBase getRescueAction()
        {
            if (myGoAwayAction == null)
            {
                myGoAwayAction = new ActionBase(delegate
                {
                    VariablesList resList = getBanditsGoAwayResList();
                    if (spendResources(-1, 10000, resList, typeof(EgyptBuildingWork), EgyptBuildingWork.Enum.rescueing, false) == true)
                    {
                        Core.gameplayProcessor.queueJob(0, delegate()
                        {
                            Core.audioManager.playSound("Attack_3", false, 8);
                            Core.audioManager.playSound("protection", false, 8);
                        }, "protection horns 1");
                        Core.gameplayProcessor.queueJob(3000, delegate()
                        {
                            Core.audioManager.playSound("Attack_3", false, 8);
                        }, "protection horns 2");

                        EgyptCore.securityLaborExchange.addJob(new WorkersJobEvent(EgyptSourcesConstants.SecurityPerBuilding, myBuildingInfo, this, typeof(RescueBuildingFeature), 10000, myCellIndex));
                    }
                }, delegate()
                {
                    return isOccupied() && CityBuilderHelper.isThereBarracks() && CityBuilderHelper.checkResources(getBanditsGoAwayResList());
                });
            }
            return myGoAwayAction;
        }

        /// <summary>
        /// Per-work-kind gates that combine state with an unlock level. Upgrading needs a floor
        /// below the last: with three levels, floors 0 and 1 qualify and floor 2 does not.
        /// Demolishing in the special group uses its own unlock level. Rescue needs no unlock
        /// level, and unlisted kinds are disabled.
        /// </summary>
        public bool isActionEnabled(EgyptBuildingWork.Enum task)
        {
            switch (task)
            {
                case EgyptBuildingWork.Enum.upgrading:
                    return isOwned() && isWorking() && getUpgradeLevel() < getFloorsCount() - 1 && LogicHelper.isAvailableAtCurrentLevel(EgyptSourcesConstants.UpgradeAvailableFromLevel);
                case EgyptBuildingWork.Enum.coloring:
                    return isOwned() && isWorking() && isColored() == false && LogicHelper.isAvailableAtCurrentLevel(EgyptSourcesConstants.FrescoAvailableFromLevel);
                case EgyptBuildingWork.Enum.statuing:
                    return isOwned() && isWorking() && hasStatue() == false && LogicHelper.isAvailableAtCurrentLevel(EgyptSourcesConstants.StatueAvailableFromLevel);
                case EgyptBuildingWork.Enum.demolishing:
                    return isOwned() && isWorking() && getBuildingInfo().BLOCK_DEMOLISHING == false && ((getBuildingInfo().myGroup == EgyptBuildingGroups.Enum.special) ? LogicHelper.isAvailableAtCurrentLevel(EgyptSourcesConstants.DemolishingSpecialAvailableFromLevel) : LogicHelper.isAvailableAtCurrentLevel(EgyptSourcesConstants.DemolishingAvailableFromLevel));
                case EgyptBuildingWork.Enum.repairing:
                    return isOwned() && isBroken() && isOccupied() == false && isCataclism() == false && LogicHelper.isAvailableAtCurrentLevel(EgyptSourcesConstants.RepairAvailableFromLevel);
                case EgyptBuildingWork.Enum.rescueing:
                    return isOccupied() && isCataclism() == false;
                case EgyptBuildingWork.Enum.buying:
                    return isOwned() == false && isOccupied() == false && isCataclism() == false && LogicHelper.isAvailableAtCurrentLevel(EgyptSourcesConstants.BuyAndSellBuildingsAvailableFromLevel);
                case EgyptBuildingWork.Enum.selling:
                    return isOwned() && isWorking() && LogicHelper.isAvailableAtCurrentLevel(EgyptSourcesConstants.BuyAndSellBuildingsAvailableFromLevel);
                default:
                    break;
            }
            return false;
        }

        #endregion
        
        #region Events

        protected override void onUpdateEvent()
        { 
            updateIcon();
        }

        /// <summary>
        /// Besides firing the click events, shows the bonus area for buildings that affect their
        /// neighbours.
        /// </summary>
        public void onClick(int cellIndex)
		{
			Core.eventRouter.fireEvent(new BuildingClickEvent(this));

			Core.eventRouter.fireEvent(new ActionEvent("buildingClick:Any", this));
			Core.eventRouter.fireEvent(new ActionEvent("buildingClick:" + myBuildingInfo.myType, this));

            showHover();
		}

        #endregion

        #region Res lists

        public VariablesList getRepairResList()
        {
            return myBuildingInfo.getFixingResList(myFloor);
        }

        /// <summary>
        /// These lists index myLevels by the current floor, so they need myFloor to be 0 or more. A
        /// statue switches selling and buying to the buffed prices.
        /// </summary>
        public VariablesList getSellingResList()
        {
            if (hasStatue() == true)
            {
                return myBuildingInfo.myLevels[myFloor].mySellingBuffed;
            }
            return myBuildingInfo.myLevels[myFloor].mySelling;
        }

        public VariablesList getBuyingResList()
        {
            if (hasStatue() == true)
            {
                return myBuildingInfo.myLevels[myFloor].myBuyingBuffed;
            }
            return myBuildingInfo.myLevels[myFloor].myBuying;
        }

        public VariablesList getStatueResList()
        {
            return myBuildingInfo.myLevels[myFloor].myStatue;
        }

        public VariablesList getDemolishResList()
        {
            return myBuildingInfo.myLevels[myFloor].myDemolishing;
        }

        public VariablesList getBanditsGoAwayResList()
        {
            return myBuildingInfo.myLevels[myFloor].myBanditsGoAwayPrice;
        }

        /// <summary>
        /// Returns the next floor's price, or null on the top floor. From ground (-1) it is level
        /// 0's price, matching the level + 1 in queueTask.
        /// </summary>
        public VariablesList getUpgradeResList()
        {
            if (myFloor < getFloorsCount() - 1)
            {
                return myBuildingInfo.myLevels[myFloor + 1].myBuildingPrice;
            }
            return null;
        }

        public VariablesList getFrescoResList()
        {
            return myBuildingInfo.getFrescoResList(myFloor);
        }

        #endregion

        #region Sell&Buy

        /// <summary>
        /// Marks the building as selling so applyCurrentState shows the gold progress bar. After
        /// timeToSell, scaled by a science multiplier when that item is explored, it pays out the
        /// selling list. Example: timeToSell 20000 with a multiplier of 0.5 gives a 10000 ms wait.
        /// </summary>
        private void sellBuilding()
        {
            myIsSelling = true;
            applyCurrentState();
            float timeToSellMul = CityBuilderHelper.isScienceItemExplored(7) ?
                TypeConvert.asFloat(Core.logicManager.getVariable("science.building.selltime.multiplier").getValue()) : 1f;
            getProgressbar().startWorkProgressTween((uint)(myBuildingInfo.timeToSell * timeToSellMul), true);
            Core.gameplayProcessor.queueJob((int)(myBuildingInfo.timeToSell * timeToSellMul), delegate()
            {
                VariablesList resList = getSellingResList();
                // mul -1 turns every decrement into an increase, so a selling list of 200 gold
                // adds 200. buildingWork none keeps the building out of construction. On success
                // the building becomes unowned, and applyCurrentState removes its population.
                if (spendResources(-1, (int)(myBuildingInfo.timeToSell * timeToSellMul), resList, typeof(EgyptBuildingWork), EgyptBuildingWork.Enum.none, false, -1f) == true)
                {
                    setOwned(false);
                    Core.logicManager.getVariable("global." + myBuildingInfo.myType + ".sold.counter").inc(1);
                    Core.logicManager.getVariable("global.all.sold.counter").inc(1);

                    Core.logicManager.getVariable("global." + myBuildingInfo.myType + ".level" + (myFloor + 1) + ".sold.counter").inc(1);
                    Core.logicManager.getVariable("global.all.level" + (myFloor + 1) + ".sold.counter").inc(1);

                    Core.eventRouter.fireEvent(new ActionEvent("buildingSold:Any", this));
                    Core.eventRouter.fireEvent(new ActionEvent("buildingSold:" + myBuildingInfo.myType, this));

                    Core.audioManager.playSound("building_sell", false, 8);
                    myIsSelling = false;
                    applyCurrentState();
                }
            },"sellOrBuyBuildingJob");
        }
        
        /// <summary>
        /// applyCurrentState shows no progress bar for buying; the sold icon stays up until the job
        /// runs. After timeToBuy, the buying list is deducted at full price. Either way the flag is
        /// cleared and state re-applied; on success ownership returns, so the population is added
        /// back.
        /// </summary>
        private void buyBuilding()
        {
            myIsBuying = true;
            applyCurrentState();
            Core.jobProcessor.queueJob(myBuildingInfo.timeToBuy, delegate()
            {
                VariablesList resList = getBuyingResList();
                if (spendResources(-1, myBuildingInfo.timeToBuy, resList, typeof(EgyptBuildingWork), EgyptBuildingWork.Enum.none) == true)
                {
                    setOwned(true);
                    Core.logicManager.getVariable("global." + myBuildingInfo.myType + ".bought.counter").inc(1);
                    Core.logicManager.getVariable("global.all.bought.counter").inc(1);

                    Core.logicManager.getVariable("global." + myBuildingInfo.myType + ".level" + (myFloor + 1) + ".bought.counter").inc(1);
                    Core.logicManager.getVariable("global.all.level" + (myFloor + 1) + ".bought.counter").inc(1);

                    Core.eventRouter.fireEvent(new ActionEvent("buildingBought:Any", this));
                    Core.eventRouter.fireEvent(new ActionEvent("buildingBought:" + myBuildingInfo.myType, this));

                    myIsBuying = false;
                    applyCurrentState();
                }
                else
                {
                    myIsBuying = false;
                    applyCurrentState();
                }
            }, "buyBuildingJob");
        }

        #endregion

        #region IGridHover

        /// <summary>
        /// Re-applies the stored colour. While myIsHover is set, setMaterialSettings substitutes
        /// the hover tint, and onLeave restores the stored colour the same way.
        /// </summary>
        public void onEnter()
        {
            myIsHover = true;

            setMaterialSettings(myCurrentMaterialSettings);

            Core.eventRouter.fireEvent(new BuildingHoverEnterEvent(this));
            Core.audioManager.playSound("mouse_in", false, 8);
			Core.eventRouter.fireEvent(new ActionEvent("buildingHoverEnter:Any", this));
            Core.eventRouter.fireEvent(new ActionEvent("buildingHoverEnter:" + myBuildingInfo.myType, this));
        }

        public void onLeave()
        {
            myIsHover = false;

            setMaterialSettings(myCurrentMaterialSettings);

            Core.eventRouter.fireEvent(new BuildingHoverLeaveEvent(this));
			Core.eventRouter.fireEvent(new ActionEvent("buildingHoverLeave:Any", this));
            Core.eventRouter.fireEvent(new ActionEvent("buildingHoverLeave:" + myBuildingInfo.myType, this));
        }

        #endregion

        #region Material

        /// <summary>
        /// Stores the requested colour first so it survives a hover. It then writes either that
        /// colour or the hover tint into the _CustomColorOffset and _CustomColorMultiplier
        /// properties of both materials.
        /// </summary>
        private void setMaterialSettings(MaterialSettings settings)
        {
            myCurrentMaterialSettings.myColor = settings.myColor;
            myCurrentMaterialSettings.myColorOffset = settings.myColorOffset;

            if (myIsHover)
            {
                settings = myHoverMaterialSettings;
            }

            try
            {
                myMaterial.SetVector("_CustomColorOffset", settings.myColorOffset);
                myMaterial.SetColor("_CustomColorMultiplier", settings.myColor);
                if (myMaterial1 != null)
                {
                    myMaterial1.SetVector("_CustomColorOffset", settings.myColorOffset);
                    myMaterial1.SetColor("_CustomColorMultiplier", settings.myColor);
                }
            }
            catch (MissingReferenceException e)
            {
                throw e;
            }
        }

        #endregion

        /// <summary>
        /// Pays a resource list scaled by mul after checking it. A "workers" entry posts a labor
        /// job for that many workers with the given type, time and cell, and shows the worker
        /// progress bar. Every other entry is decremented from the logic variable of the same name
        /// by value × mul, with the value truncated to int first. Unless immediately is set, the
        /// building is then marked with buildingWork for jobTime. Returns false if the check fails
        /// or the labor job cannot be posted.
        /// </summary>
        private bool spendResources(int cellIndex, int jobTime, VariablesList resourcesList, Type jobType,
            EgyptBuildingWork.Enum buildingWork, bool immediately = false, float mul = 1f)
        {
            if (CityBuilderHelper.checkResources(resourcesList, mul) == true)
            {
                List<Variable> variables = resourcesList.getVariablesList();

                for (int i = 0; i < variables.Count; i++)
                {
                    int value = (int)variables[i].getValue();
                    if (variables[i].getName() == "workers")
                    {
                        try
                        {
                            EgyptCore.laborExchange.addJob(new WorkersJobEvent(value, myBuildingInfo, this, jobType, jobTime, cellIndex));
                        }
                        catch (Exception exception)
                        {
                            Core.errorManager.registerException(exception);
                            return false;
                        }
                        getProgressbar().setIcon("worker_32");
                        getProgressbar().resetValue();
                        getProgressbar().setPosition(this);
                        getProgressbar().setActive(true);
                        getIcon().setActive(false);
                    }
                    else
                    {
                        CalcVarBase resourceVar = Core.logicManager.getVariable(variables[i].getName());
                        resourceVar.dec(value * mul);
                    }
                }

                // Rescue shows the warrior bar whether or not the list contained workers.
                if (buildingWork == EgyptBuildingWork.Enum.rescueing)
                {
                    getProgressbar().setIcon("warrior_32");
                    getProgressbar().resetValue();
                    getProgressbar().setPosition(this);
                    getProgressbar().setActive(true);
                    getIcon().setActive(false);
                }

                if (!immediately)
                {
                    setUnderConstruction(buildingWork, (uint)jobTime);
                }
            
                return true;
            }
            return false;
        }

        /// <summary>
        /// Maps a task to its time, price list and feature type. level is the floor whose prices
        /// apply, which is one above myFloor for upgrades. The payment result is ignored, so an
        /// unaffordable task does nothing.
        /// </summary>
        private void spendResources(EgyptBuildingWork.Enum task, int level, int cellIndex)
        {
            BuildingLevelInfo levelInfo = myBuildingInfo.myLevels[level];
            switch (task)
            {
                case EgyptBuildingWork.Enum.demolishing:
                    {
                        spendResources(cellIndex, myBuildingInfo.timeToDemolish, levelInfo.myDemolishing, typeof(DemolishBuildingFeature), task);
                    } break;

                case EgyptBuildingWork.Enum.upgrading:
                    {
                        // The time multiplier applies only to first construction from ground, and
                        // only once the science item is explored; later upgrades use the plain
                        // timeToBuild.
                        float timeMul = myFloor == -1 && CityBuilderHelper.isScienceItemExplored(4) ?
                            TypeConvert.asFloat(Core.logicManager.getVariable("science.jobtime.workers.multiplier").getValue()) : 1f;
                        spendResources(cellIndex, (int)(timeMul * myBuildingInfo.timeToBuild), myBuildingInfo.myLevels[level].myBuildingPrice, typeof(UpgradeBuildingFeature), task);
                    } break;
                case EgyptBuildingWork.Enum.coloring:
                    {
                        spendResources(cellIndex, myBuildingInfo.timeToFresco, myBuildingInfo.getFrescoResList(level), typeof(FrescoBuildingFeature), task);
                    } break;
                case EgyptBuildingWork.Enum.statuing:
                    {
                        spendResources(cellIndex, myBuildingInfo.timeToStatue, levelInfo.myStatue, typeof(StatueBuildingFeature), task);
                    } break;
                case EgyptBuildingWork.Enum.repairing:
                    {
                        spendResources(cellIndex, myBuildingInfo.timeToRepair, myBuildingInfo.getFixingResList(level), typeof(RepairBuildingFeature), task);
                    } break;
                default:
                    {
                        throw new InvalidOperationException("Unknown job under building");
                    }
            }
        }
        
        /// <summary>
        /// Selling, buying and rescue are not handled here; they reach the throwing default case.
        /// </summary>
        public void queueTask(EgyptBuildingWork.Enum task, int cellIndex)
        {
            int level = myFloor;
            if (task == EgyptBuildingWork.Enum.upgrading)
            {
                level++;
            }

            spendResources(task, level, cellIndex);
        }

        /// <summary>
        /// Clears the work flag before applyCurrentState. Without this, applyCurrentState would
        /// keep playing the work animation and keep the timers stopped.
        /// </summary>
        public void finishTask()
        {
            setUnderConstruction(EgyptBuildingWork.Enum.none, 0);
            applyCurrentState();
        }

        /// <summary>
        /// Undoes what the building contributed, in this order: population, optional
        /// IncrementOnDemolishing counters, floor operations, global counters and events, fresco
        /// and create operations with the favor adjustment, timers, and grid cells. It then
        /// destroys the object and refunds part of the first level's price.
        /// </summary>
        public void finishDemolishTask()
        {
            CalcVarBase peopleVar = myBuildingInfo.myCalcVarsContext.getVariable("floor.people");
            if (peopleVar != null)
            {
                myMovedOutPeople = TypeConvert.asInt(peopleVar.getValue());
                removeAdjoiningPeople(myMovedOutPeople);
            }

            // IncrementOnDemolishing is a ';'-separated list of logic variable names. Each name
            // gets +1 and fires amuletFound:Any, so "a;b" increments both and fires the event
            // twice.
            string counter = getUserData("IncrementOnDemolishing");
            if (!string.IsNullOrEmpty(counter))
            {
                string[] counters = counter.Split(';');
                for (int i = 0; i < counters.Length; ++i)
                {
                    Core.logicManager.getVariable(counters[i]).inc(1);
                    Core.eventRouter.fireEvent(new ActionEvent("amuletFound:Any"));
                }
            }

            myBuildingInfo.rollbackUpgradable(myFloor);

            Core.logicManager.getVariable("global." + myBuildingInfo.myType + ".destroyed.counter").inc(1);
            Core.logicManager.getVariable("global." + myBuildingInfo.myType + ".current.counter").dec(1);
            
            Core.logicManager.getVariable("global.all.destroyed.counter").inc(1);
            Core.logicManager.getVariable("global.all.current.counter").dec(1);

            Core.logicManager.getVariable("global." + myBuildingInfo.myType + ".level" + (myFloor + 1) + ".destroyed.counter").inc(1);
            Core.logicManager.getVariable("global." + myBuildingInfo.myType + ".level" + (myFloor + 1) + ".current.counter").dec(1);

            Core.logicManager.getVariable("global.all.level" + (myFloor + 1) + ".destroyed.counter").inc(1);
            Core.logicManager.getVariable("global.all.level" + (myFloor + 1) + ".current.counter").dec(1);

            BuildingDemolishedEvent demolishedEvent = new BuildingDemolishedEvent(this);
            EgyptBootManager.getBuildingsManager().onBuildingDemolished(demolishedEvent);
            Core.eventRouter.fireEvent(demolishedEvent);
            Core.eventRouter.fireEvent(new ActionEvent("buildingDemolished:Any", this));
            Core.eventRouter.fireEvent(new ActionEvent("buildingDemolished:" + myBuildingInfo.myType, this));

            if (isColored())
            {
                myBuildingInfo.myCalcVarsContext.rollback("fresco");
            }

            // Mirrors setUpgradeLevel. Rolling back from 115 to 105 gives a delta of -10, and with
            // multiplier 1.5 the extra -5 returns favor to 100.
            int favorBefore = TypeConvert.asInt(Core.logicManager.getVariable("favor").getValue());
            myBuildingInfo.myCalcVarsContext.rollback("create");
            if (CityBuilderHelper.isScienceItemExplored(0) && 
                (getBuildingInfo().myGroup == EgyptBuildingGroups.Enum.religion))
            {
                int favorAfter = TypeConvert.asInt(Core.logicManager.getVariable("favor").getValue());
                float favorMultiplier = TypeConvert.asFloat(Core.logicManager.getVariable("science.religion.building.favor.multiplier").getValue());
                Core.logicManager.getVariable("favor").inc((favorAfter - favorBefore) * (favorMultiplier - 1));
            }

            myJobs.cancelAllJobs();
            myParentGrid.freeCells(myCellIndex, myBuildingInfo.myWidth, myBuildingInfo.myLength);

            // Unity defers Destroy until after the current frame's update, so the refund below
            // still runs with this component's fields.
            Destroy(gameObject);

            BuildingLevelInfo firstLevel = myBuildingInfo.myLevels[0];

            // Workers are not refunded. Each other resource gets amount ×
            // ReturnBuildingInvestmentPercent; for example, 100 wood with a factor of 0.25 returns
            // 25.
            firstLevel.myBuildingPrice.forEach(delegate(Variable v)
            {
                if (v.getName() != "workers")
                {
                    int amount = (int)v.getValue();
                    CalcVarBase resourceVar = Core.logicManager.getVariable(v.getName());
                    resourceVar.inc(amount * EgyptSourcesConstants.ReturnBuildingInvestmentPercent);
                }
            });
        }

        #region Animations

        /// <summary>
        /// Recreates the main material when the given one is missing, plays the sequence, and
        /// returns myMaterial in both cases.
        /// </summary>
        private Material _startAnimation(Material material, FlashMovieClip clip, string animation, uint animationTime = 0, FlashMovieClip.SequenceEndEvent evt = null)
        {
            if (material == null)
            {
                forceMaterialRecreation();
            }
            clip.playAndStop(animation, animationTime, evt);
            return myMaterial;
        }

        /// <summary>
        /// The main clip carries the end callback. The optional Building1 clip plays the same
        /// sequence without one.
        /// </summary>
        private void startAnimation(string animation, uint animationTime = 0, FlashMovieClip.SequenceEndEvent evt = null)
        {
            myMaterial = _startAnimation(myMaterial, getFlashClip(), animation, animationTime, evt);
            if (getFlashClip1() != null)
            {
                myMaterial1 = _startAnimation(myMaterial1, getFlashClip1(), animation, animationTime);
            }
        }

        /// <summary>
        /// On activation, material recreation is delayed by 50 ms through the job processor.
        /// </summary>
        protected override void onSetActive(bool isActive)
        {
            if (isActive == true)
            {
                Core.jobProcessor.queueJob(50, delegate()
                {
                    forceMaterialRecreation();
                }, "force material");
            }
        }

        /// <summary>
        /// Clones the shared material of the first mesh child and assigns the clone to every child,
        /// so tint changes affect only this building rather than every renderer sharing the
        /// original. With no children, myMaterial is left as it was.
        /// </summary>
        public void forceMaterialRecreation()
        {
            FlashMovieClip flashClip = getFlashClip();
            Transform parent = flashClip.getGAFGameObject().transform;
            int childCount = parent.childCount;
            if (childCount > 0)
            {
                Transform child = parent.GetChild(0);
                MeshRenderer meshRenderer = child.GetComponent(typeof(MeshRenderer)) as MeshRenderer;

                myMaterial = new Material(meshRenderer.sharedMaterial);

                for (int i = 0; i < childCount; i++)
                {
                    child = parent.GetChild(i);
                    meshRenderer = child.GetComponent(typeof(MeshRenderer)) as MeshRenderer;

                    meshRenderer.sharedMaterial = myMaterial;
                }
            }
        }

        #endregion

        /// <summary>
        /// Cancels both timers and starts them again for the current level. The break timer counts
        /// down 100 ticks of getTimeoutBeforeBuildingBroken()/100 each, so the building breaks once
        /// the full timeout passes. If work is running at that moment, the countdown restarts
        /// instead. There is no break timer when the building is unowned, not working, has a
        /// statue, or has BLOCK_BREAKING set.
        /// </summary>
        private void addResourceProducers()
        {
            BuildingLevelInfo levelInfo = getBuildingLevelInfo();

            myJobs.cancelJob("myJobToBreakBuilding");
            myJobs.cancelJob("myJobToProduce");
            
            if (myIsOwned && !hasStatue() && !myBuildingInfo.BLOCK_BREAKING &&
                isWorking() && LogicHelper.isAvailableAtCurrentLevel(EgyptSourcesConstants.BreakAvailableFromLevel))
			{
                myBreakProgress = 100;

                myJobs.queueJob(CityBuilderHelper.getTimeoutBeforeBuildingBroken() / 100, delegate 
				{
                    myBreakProgress--;
                    if (myBreakProgress > 0)
                    {
                        return;
                    }
                    myBreakProgress = 100;

                    if (!isUnderConstruction())
                    {
                        setBroken(true);
                        applyCurrentState();

                        Core.eventRouter.fireEvent(new BuildingBrokenEvent(this));
                        Core.audioManager.playSound("building_break", false, 8);
                    }
                }, "myJobToBreakBuilding", true, 100);
            }

            List<Variable> incomeList = levelInfo.myIncome.getVariablesList();
            int incomeCount = incomeList.Count;
            if (incomeCount > 0)
            {
                myIncomeProgress = 0;

                // Each tick comes every TimeoutBuildingIncome / 20 and adds 5, so a pulse happens
                // after 20 ticks. With a 60000 ms timeout, ticks come every 3000 ms and one pulse
                // per minute. An income level of zero skips the pulse.
                myJobs.queueJob(EgyptSourcesConstants.TimeoutBuildingIncome / 20, delegate()
                {
					myIncomeProgress += 5;
					if (myIncomeProgress >= 100)
					{
						myIncomeProgress = 0;

						int incomeLevel = getCurrentIncomeLevel();

						if (incomeLevel == 0)
						{
							return;
						}

						// Pulses the building's scale 1 → 0.94 → 1.03 → 1, with brightness b = 1 −
						// (1 − a) × 1.67. At 0.94, b ≈ 0.90; at 1.03, b ≈ 1.05; it ends at white.
						// This writes myMaterial directly, bypassing the hover handling.
						TweenChain chain = new TweenChain()
							.chain(new Tween(0.17f, 1, 0.94f, EaseCubic.easeOut, delegate(object value)
							{
								float a = (float)value;

								myFlashClip.transform.localScale = new Vector3(a, a, a);

								float b = 1 - (1 - a) * 1.67f;
								myMaterial.SetColor("_CustomColorMultiplier", new Color(b, b, b));
							}))
							.chain(new Tween(0.23f, 0.94f, 1.03f, EaseCubic.easeIn, delegate(object value)
							{
								float a = (float)value;

								myFlashClip.transform.localScale = new Vector3(a, a, a);

								float b = 1 - (1 - a) * 1.67f;
								myMaterial.SetColor("_CustomColorMultiplier", new Color(b, b, b));
							}))
							.chain(new Tween(0.1f, 1.03f, 1f, EaseLinear.easeNone, delegate(object value)
							{
								float a = (float)value;

								myFlashClip.transform.localScale = new Vector3(a, a, a);

								float b = 1 - (1 - a) * 1.67f;
								myMaterial.SetColor("_CustomColorMultiplier", new Color(b, b, b));
							}));
						ITween tween = TweenEngine.addTween(chain);

						// Fires one ResourceProducedEvent per income entry, each carrying the same
						// computed level.
						for (int i = 0; i < incomeCount; i++)
						{
							Core.eventRouter.fireEvent(new ResourceProducedEvent(incomeList[i].getName(), incomeLevel, this));
						}

						// Only gold entries get the floating popup. It grows from 0 to 1 while
						// rising one unit above the building, then rises to 1.5, then is
						// destroyed. The popup is created lazily and shared through
						// myResourceProducedPopup.
						TweenChain popUpChain = new TweenChain();
						for (int i = 0; i < incomeCount; i++)
						{
							if (incomeList[i].getName() == "gold")
							{
								Vector3 buildingPos = gameObject.transform.position;
								popUpChain.chain(new Tween(0.7f, 0, 1, EaseElastic.easeInOut(1, 0.5f), delegate(object value)
									{
										float scale = (float)value;
										if (myResourceProducedPopup == null)
										{
											myResourceProducedPopup = Core.windowManager.createAsControl<UIWindowBaseObject>("ResourceProducedPopup");
											myResourceProducedPopup.loadFromFile("Data/Windows/ResourceProducedPopup");
											Core.windowManager.addWindow(myResourceProducedPopup, WindowType.HUD);
										}
										myResourceProducedPopup.setTextAsIs("gold_value", incomeLevel.ToString());
										myResourceProducedPopup.transform.position = new Vector3(buildingPos.x - 0.4f, buildingPos.y + scale, myResourceProducedPopup.transform.position.z);
										Vector3 popupScale = myResourceProducedPopup.transform.localScale;
										myResourceProducedPopup.transform.localScale = new Vector3(scale, scale, popupScale.z);
									}))
									.chain(new Tween(0.4f, 1, 1.5f, EaseLinear.easeNone, delegate(object value)
									{
										float offset = (float)value;
										myResourceProducedPopup.transform.position = new Vector3(buildingPos.x - 0.4f, buildingPos.y + offset, myResourceProducedPopup.transform.position.z);
									}))
									.chain(new Tween(0.1f, 1, 1, EaseLinear.easeNone, delegate(object value)
									{
										if (myResourceProducedPopup != null)
										{
											myResourceProducedPopup.destroy();
											myResourceProducedPopup = null;
										}
									}));
							}
						}
						ITween tween2 = null;
						// The popup starts 500 ms later. If the building is destroyed first, the
						// destroy handler cancels that job and removes the tweens and the popup.
						FunctionJob job = Core.gameplayProcessor.queueJob(500, delegate
							{
								tween2 = TweenEngine.addTween(popUpChain);
							}, "Start resource produce tween");
						addDestroyHandler(delegate
							{
								Core.gameplayProcessor.cancelJob(job);
								if (tween != null)
								{
									tween.destroy();
								}
								if (tween2 != null)
								{
									tween2.destroy();
								}
								if (myResourceProducedPopup != null)
								{
									myResourceProducedPopup.destroy();
									myResourceProducedPopup = null;
								}
							});
					}
				}, "myJobToProduce", true);
			}
        }

        /// <summary>
        /// Returns zero when the building is sold, broken, occupied or under cataclism; otherwise
        /// returns the computed level for the given floor info or the current one.
        /// </summary>
        public int getCurrentIncomeLevel(BuildingLevelInfo buildingLevelInfo = null)
        {
            if (myIsOwned == false || myIsBroken == true || myIsOccupied == true || myIsCataclism == true)
            {
                return 0;
            }
            else
            {
                return _getIncomeLevel(buildingLevelInfo);
            }
        }

        /// <summary>
        /// The base is the first income entry only. It is multiplied by myAdjoiningIncome, the
        /// global gold multiplier and the fresco gold multiplier, plus the housing science
        /// multiplier when explored. For example, 50 × 1.2 × 1 × 1.5 = 90. The result is truncated
        /// to int, and the "income" group is committed on every call.
        /// </summary>
        private int _getIncomeLevel(BuildingLevelInfo buildingLevelInfo = null)
        {
            BuildingLevelInfo levelInfo = buildingLevelInfo == null ? getBuildingLevelInfo() : buildingLevelInfo;
            List<Variable> incomeList = levelInfo.myIncome.getVariablesList();
            int incomeCount = incomeList.Count;
            if (incomeCount > 0)
            {
                myBuildingInfo.myCalcVarsContext.commit("income");
                float baseIncome = TypeConvert.asFloat(incomeList[0].getValue());
                float income = baseIncome * myAdjoiningIncome * TypeConvert.asFloat(Core.logicManager.getVariable("global.gold.multiplier").getValue()) * TypeConvert.asFloat(myBuildingInfo.myCalcVarsContext.getVariable("fresco.gold.multiplier").getValue());
                if (myBuildingInfo.myGroup == EgyptBuildingGroups.Enum.housing)
                {
                    income *= CityBuilderHelper.isScienceItemExplored(6) ?
                        TypeConvert.asFloat(Core.logicManager.getVariable("science.housing.income.multiplier").getValue()) : 1f;
                }

                // Council income ignores the multipliers above: people × 30, minus 1500 per
                // council index step, capped at 1500. With 60 people and index 1 this gives 1800 −
                // 1500 = 300; with 120 people it is capped at 1500. Zero or less returns 0.
                if (myBuildingInfo.myType == "council")
                {
                    float people = TypeConvert.asFloat(Core.logicManager.getVariable("people").getValue());
                    int councilIndex = EgyptBootManager.getBuildingsManager().getCouncilIndex(this);
                    income = (people * 30f) - councilIndex * 1500;
                    if (income > 1500f)
                    {
                        income = 1500f;
                    }
                    else if (income <= 0)
                    {
                        return 0;
                    }

                    return (int)income;
                }

                // Treasury follows the same shape with 40 per person and steps of 4000, capped at
                // 4000, and then gets its science multiplier. With 150 people, index 0 gives 6000,
                // capped to 4000; index 1 gives 2000.
                if (myBuildingInfo.myType == "treasury")
                {
                    float people = TypeConvert.asFloat(Core.logicManager.getVariable("people").getValue());
                    int treasuryIndex = EgyptBootManager.getBuildingsManager().getTreasureIndex(this);
                    income = (people * 40f) - treasuryIndex * 4000;
                    if (income > 4000f)
                    {
                        income = 4000f;
                    }
                    else if (income <= 0)
                    {
                        return 0;
                    }
                }

                if (myBuildingInfo.myType == "treasury")
                {
                    income *= CityBuilderHelper.isScienceItemExplored(8) ?
                        TypeConvert.asFloat(Core.logicManager.getVariable("science.treasury.income.multiplier").getValue()) : 1f;
                }

                return (int)income;
            }
            return 0;
        }

        /// <summary>
        /// Returns the current level on the top floor. Otherwise it evaluates the next floor's
        /// income with the same ownership and damage checks.
        /// </summary>
        public int getIncomeLevelAfterUpgrade()
        {
            if (myFloor >= myBuildingInfo.myLevels.Length - 1)
            {
                return getCurrentIncomeLevel();
            }
            return getCurrentIncomeLevel(myBuildingInfo.myLevels[myFloor + 1]);
        }

        /// <summary>
        /// Skips the ownership and damage checks, so an unowned building can show what it would
        /// earn.
        /// </summary>
        public int getIncomeLevelAfterBuy()
        {
            return _getIncomeLevel();
        }

        /// <summary>
        /// Cancels the same two named timers that addResourceProducers cancels before restarting
        /// them.
        /// </summary>
        private void removeResourceProducers()
        {
            myJobs.cancelJob("myJobToBreakBuilding");
            myJobs.cancelJob("myJobToProduce");
        }

        protected override void onDestroyEvent()
        {
            base.onDestroyEvent();

            myJobs.cancelAllJobs();
        }

        /// <summary>
        /// Draws the bonus coverage. The level grid gets a hover shaped like this building's
        /// footprint, extended by BonusHouseCoverDistance and highlighted at the building's cell.
        /// </summary>
        public void showHover()
        {
            if (!hasInfluenceOnAdjoiningIncome() && !hasInfluenceOnAdjoiningPeople())
            {
                return;
            }

            GridObject levelGrid = EgyptLevel.getLevelGrid();
            int distance = EgyptSourcesConstants.BonusHouseCoverDistance;
            GridObject buildingGrid = gameObject.GetComponent<EgyptLevelBase>().getGrid();
            levelGrid.setHover(buildingGrid.myGridData.size_x, buildingGrid.myGridData.size_y, buildingGrid.myGridData, distance);
            levelGrid.highlightHover(myCellIndex);

            Debug.LogError("showHover: " + distance);
        }

        #region Creating

        /// <summary>
        /// Builds a new building at a cell. The type's file under Data/Buildings gives the
        /// footprint for the parent grid's hover. The level object is loaded on the grid layer with
        /// its own grid hidden, then a BuildingObject is attached, starts on the ground animation
        /// and is accepted into the parent grid at cellIndex. The floor stays -1 until
        /// setUpgradeLevel runs, and the level object, not the component, is returned.
        /// </summary>
        public static EgyptLevelBase create(string buildingType, int cellIndex, GridObject parentGrid)
        {
            string path = "Data/Buildings/" + buildingType;
            JsonSerializer serializer = JsonSerializer.createFromTextFile(path);
            JsonSerializer gridSerializer = serializer.getObject("grid");
            
            GridData gridData = new GridData();
            gridData.unSerialize(gridSerializer);
            parentGrid.setHover(gridData.size_x, gridData.size_y, gridData, 0);

            EgyptLevelBase level = createObject<EgyptLevelBase>();
            LevelObject.getLevelObject().getGridLayer().addChild(level);
            level.loadFromFile(path);
            level.getGrid().setVisible(false, false);

            BuildingObject building = level.addComponent<BuildingObject>();
            building.setBuildingInfo(BuildingInfo.loadFromResource(buildingType), parentGrid, cellIndex);
            building.startAnimation("ground");
            building.registerForUpdates();
            building.getIcon().setActive(false);
            parentGrid.acceptHover(building, cellIndex);

            return level;
        }

        #endregion

		/// <summary>
		/// Looked up once by the name Building. If it is missing, an error is logged and null
		/// returned, and the lookup is tried again on the next call.
		/// </summary>
		private FlashMovieClip getFlashClip()
		{
			if (myFlashClip == null)
			{
				myFlashClip = getChildByName<FlashMovieClip>("Building");
				if (myFlashClip == null)
				{
					ni.log.e("red", "debug", "Cannot find 'Building' element for: " + myBuildingInfo.myType);
				}
			}

			return myFlashClip;
		}

		/// <summary>
		/// Optional second clip; null is a normal result and the lookup is retried on each call.
		/// </summary>
		private FlashMovieClip getFlashClip1()
		{
			if (myFlashClip1 == null)
			{
				myFlashClip1 = getChildByName<FlashMovieClip>("Building1");
			}

			return myFlashClip1;
		}

        /// <summary>
        /// Keeps the caller's list reference rather than a copy.
        /// </summary>
        public void addOccupants(List<Person> occupants)
        {
            myOccupants = occupants;
        }

        public List<Person> getOccupants()
        {
            return myOccupants;
        }
    }
};

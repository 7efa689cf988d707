/*
 * Keeps track of the buildings on the level: the full list, councils and treasuries, and the
 * buildings that give adjoining income or people bonuses to their neighbours. Creation events that
 * arrive before init are held and replayed by init. On creation a building first gets the bonuses
 * of every existing giver whose widened footprint covers it, then, if it is a giver itself, adds
 * its bonus to each covered building; demolition takes the giver bonuses back. A repeating job
 * sums the income of all listed buildings into global.all.income.
 */
using System.Collections.Generic;

using events;
using helpers;
using ni.utils.math;
using ni;
using ni.@async;
using game.grid;

namespace game
{
    public class BuildingsManager
    {


        /// <summary>
        /// Width of the level grid in cells, read in init and used to split a cell index into x and
        /// y; it is zero before the first init.
        /// </summary>
        private int gridSizeX;
        public bool isInitialized = false;

        private List<BuildingObject> myBuildings = new List<BuildingObject>();
        private List<BuildingObject> myAdjoiningPeopleBuildings = new List<BuildingObject>();
        private List<BuildingObject> myAdjoiningIncomeBuildings = new List<BuildingObject>();

        private List<BuildingObject> myCouncils = new List<BuildingObject>();
        private List<BuildingObject> myTreasures = new List<BuildingObject>();

        /// <summary>
        /// Creation events received while isInitialized is false, kept in arrival order.
        /// </summary>
        private List<BuildingCreatedEvent> myDeferredEvents = new List<BuildingCreatedEvent>();


        public BuildingsManager()
        {
            // Repeats every 1000 from construction on, whether or not init has run; with no
            // buildings it writes 0.
            Core.jobProcessor.queueJob(1000, delegate
            {
                int income = 0;               

                for (int i = 0, cnt = myBuildings.Count; i < cnt; ++i)
                {
                    BuildingObject obj = myBuildings[i];
                    income += obj.getCurrentIncomeLevel();
                }

                Core.logicManager.getVariable("global.all.income").setValue(income);
            
            }, "Calculate: global.all.income", true);


        }


        /// <summary>
        /// Only clears the flag: later creation events are deferred, and the lists keep their
        /// contents until init clears them.
        /// </summary>
        public void reset()
        {
            isInitialized = false;
        }

        /// <summary>
        /// Expects EgyptLevel.getLevelGrid to return a grid. The flag is set before the replay so
        /// that onBuildingCreated processes the deferred events instead of deferring them again.
        /// </summary>
        public void init()
        {
            isInitialized = true;

            myBuildings.Clear();
            myCouncils.Clear();
            myTreasures.Clear();
            myAdjoiningPeopleBuildings.Clear();
            myAdjoiningIncomeBuildings.Clear();

            GridObject grid = EgyptLevel.getLevelGrid();
            gridSizeX = grid.myGridData.size_x;

            for (int i = 0; i < myDeferredEvents.Count; ++i)
            {
                BuildingCreatedEvent e = myDeferredEvents[i];
                this.onBuildingCreated(e);
            }

            myDeferredEvents.Clear();
        }

        /// <summary>
        /// True when the rectangle x1..x2, y1..y2 overlaps x3..x4, y3..y4, with shared edges
        /// counting: for x1=0, x2=2, x3=2, x4=4, ax is -4 and bx is 0, so the touching x ranges
        /// pass.
        /// </summary>
        private bool intersect(int x1, int y1, int x2, int y2, int x3, int y3, int x4, int y4)
        {
            int ax = x1 - x4;
            int bx = x2 - x3;

            int ay = y1 - y4;
            int by = y2 - y3;

            return (ax <= 0) && (bx >= 0) && (ay <= 0) && (by >= 0);
        }

        /// <summary>
        /// The cell index splits by gridSizeX into x = index % gridSizeX and y = index / gridSizeX,
        /// and the footprint runs up from y by the length. The special building's rectangle grows
        /// by the bonus distance minus 3, so a distance of 3 means only touching footprints, e.g.
        /// distance 5 widens each side by 2.
        /// </summary>
        private bool checkCovering(BuildingObject special, BuildingObject other)
        {
            int dist = special.getAdjoiningBonusDistance() - 3;

            int x1 = special.getCellIndex() % gridSizeX;
            int x2 = x1 + special.getBuildingInfo().myWidth;

            int y2 = special.getCellIndex() / gridSizeX;
            int y1 = y2 - special.getBuildingInfo().myLength;


            int x3 = other.getCellIndex() % gridSizeX;
            int x4 = x3 + other.getBuildingInfo().myWidth;

            int y4 = other.getCellIndex() / gridSizeX;
            int y3 = y4 - other.getBuildingInfo().myLength;

            // For example, on a grid 8 wide a 2 by 2 building at cell 18 spans x 2..4 and y 0..2;
            // with a bonus distance of 4 it is widened to x 1..5 and y -1..3 before the test.
            return intersect(x1 - dist, y1 - dist, x2 + dist, y2 + dist, x3, y3, x4, y4);

        }

        /// <summary>
        /// Called before the new building joins myBuildings or the giver lists, so it collects
        /// bonuses only from givers already present and never from itself.
        /// </summary>
        private void processCommonCreation(BuildingObject other)
        {
            for (int i = 0, cnt = myAdjoiningIncomeBuildings.Count; i < cnt; ++i)
            {
                BuildingObject obj = myAdjoiningIncomeBuildings[i];
                if (checkCovering(obj, other))
                {
                     other.addAdjoiningIncome(obj.getBuildingInfo().myAdjoiningIncome);
                }
            }


            for (int i = 0, cnt = myAdjoiningPeopleBuildings.Count; i < cnt; ++i)
            {
                BuildingObject obj = myAdjoiningPeopleBuildings[i];
                if (checkCovering(obj, other))
                {
                    other.addAdjoiningPeople(obj.getBuildingInfo().myAdjoiningPeople);
                }
            }

            // Once science item 1 is explored, each building created after that also gets the
            // people bonus from science.building.people.plus, whatever its neighbours.
            if (CityBuilderHelper.isScienceItemExplored(1))
            {
                int peopleBonus = TypeConvert.asInt(Core.logicManager.getVariable("science.building.people.plus").getValue());
                other.addAdjoiningPeople(peopleBonus);
            }
        }

        /// <summary>
        /// Runs after the giver is added to myBuildings, which is why the giver itself is skipped.
        /// </summary>
        private void processAdjoiningPeopleCreation(BuildingObject special)
        {
            for (int i = 0, cnt = myBuildings.Count; i < cnt; ++i)
            {
                BuildingObject other = myBuildings[i];
                if (other != special && checkCovering(special, other))
                {
                    other.addAdjoiningPeople(special.getBuildingInfo().myAdjoiningPeople);
                }
            }
        }

        private void processAdjoiningIncomeCreation(BuildingObject special)
        {
            for (int i = 0, cnt = myBuildings.Count; i < cnt; ++i)
            {
                BuildingObject other = myBuildings[i];
                if (other != special && checkCovering(special, other))
                {
                    other.addAdjoiningIncome(special.getBuildingInfo().myAdjoiningIncome);
                }
            }
        }


        private void processCommonDemolishing(BuildingObject other)
        {
            for (int i = 0, cnt = myAdjoiningIncomeBuildings.Count; i < cnt; ++i)
            {
                BuildingObject obj = myAdjoiningIncomeBuildings[i];
                if (checkCovering(obj, other))
                {
                    other.removeAdjoiningIncome(obj.getBuildingInfo().myAdjoiningIncome);
                }
            }


            for (int i = 0, cnt = myAdjoiningPeopleBuildings.Count; i < cnt; ++i)
            {
                BuildingObject obj = myAdjoiningPeopleBuildings[i];
                if (checkCovering(obj, other))
                {
                    other.removeAdjoiningPeople(obj.getBuildingInfo().myAdjoiningPeople);
                }
            }

        }

        /// <summary>
        /// Subtracts the same amount that processAdjoiningPeopleCreation added, so it relies on the
        /// footprint, distance and bonus being unchanged since creation.
        /// </summary>
        private void processAdjoiningPeopleDemolishing(BuildingObject special)
        {
            for (int i = 0, cnt = myBuildings.Count; i < cnt; ++i)
            {
                BuildingObject other = myBuildings[i];
                if (other != special && checkCovering(special, other))
                {
                    other.removeAdjoiningPeople(special.getBuildingInfo().myAdjoiningPeople);
                }
            }
        }

        private void processAdjoiningIncomeDemolishing(BuildingObject special)
        {
            for (int i = 0, cnt = myBuildings.Count; i < cnt; ++i)
            {
                BuildingObject other = myBuildings[i];
                if (other != special && checkCovering(special, other))
                {
                    other.removeAdjoiningIncome(special.getBuildingInfo().myAdjoiningIncome);
                }
            }
        }

        /// <summary>
        /// Order matters: the building receives existing bonuses before it joins the lists, and
        /// only then spreads its own bonus. The type counter grows only for buildings that are
        /// owned, not occupied and not broken.
        /// </summary>
        public void onBuildingCreated(BuildingCreatedEvent evt) // события могут прийти раньше инициализации
        {
            if (!isInitialized)
            {
                myDeferredEvents.Add(evt);
                return;
            }

            BuildingObject bo = evt.myBuilding;

            // общая обработка для всех зданий - если есть "бонусы", то надо определить к какому зданию они попадают
            processCommonCreation(bo);


            myBuildings.Add(bo);


            if (bo.isOwned() && !bo.isOccupied() && !bo.isBroken())
            {
                Core.logicManager.getVariable("global." + bo.getBuildingInfo().myType + ".current.counter").inc(1);

            }

            if (bo.getBuildingInfo().myType == "council")
                myCouncils.Add(bo);
            else if (bo.getBuildingInfo().myType == "treasury")
                myTreasures.Add(bo);


            if (bo.hasInfluenceOnAdjoiningIncome())
            {
                myAdjoiningIncomeBuildings.Add(bo);
                processAdjoiningIncomeCreation(bo);
            }

            if (bo.hasInfluenceOnAdjoiningPeople())
            {
                myAdjoiningPeopleBuildings.Add(bo);
                processAdjoiningPeopleCreation(bo);
            }

            // Building a horuseye starts demolition of every listed building marked as cataclism:
            // each is switched to the demolishing state for its timeToDemolish, and a job with the
            // same delay finishes the demolition. bobj is a fresh local per iteration, so each
            // delegate finishes its own building.
            if (bo.getBuildingInfo().myType == "horuseye")
            {
                for (int i = 0; i < myBuildings.Count; i++)
                {
                    if (myBuildings[i] != null && myBuildings[i].isCataclism())
                    {
                        BuildingObject bobj = myBuildings[i];
                        bobj.setUnderConstruction(EgyptBuildingWork.Enum.demolishing, (uint)bobj.getBuildingInfo().timeToDemolish);
                        bobj.applyCurrentState(false);
                        Core.gameplayProcessor.queueJob(bobj.getBuildingInfo().timeToDemolish, delegate { bobj.finishDemolishTask(); }, "demolishCataclismBuildingJob", false);
                    }

                }
            }


        }

        /// <summary>
        /// Returns the live list, not a copy, so callers see later additions and removals.
        /// </summary>
        public List<BuildingObject> getBuildings()
        {
            return myBuildings;
        }


        /// <summary>
        /// Position among councils in creation order, or -1 when the building is not in that list;
        /// it shifts down when an earlier council is demolished.
        /// </summary>
        public int getCouncilIndex(BuildingObject bo)
        {
            return myCouncils.IndexOf(bo);
        }

        public int getTreasureIndex(BuildingObject bo)
        {
            return myTreasures.IndexOf(bo);
        }


        /// <summary>
        /// Not deferred like creation. The giver lists drop the building before the loops run,
        /// mirroring how creation added it first.
        /// </summary>
        public void onBuildingDemolished(BuildingDemolishedEvent evt)
        {
            BuildingObject bo = evt.myBuilding;

            myBuildings.Remove(bo);

            if (bo.getBuildingInfo().myType == "council")
                myCouncils.Remove(bo);
            else if (bo.getBuildingInfo().myType == "treasury")
                myTreasures.Remove(bo);


            if (bo.hasInfluenceOnAdjoiningIncome())
            {
                myAdjoiningIncomeBuildings.Remove(bo);
                processAdjoiningIncomeDemolishing(bo);
            }

            if (bo.hasInfluenceOnAdjoiningPeople())
            {
                myAdjoiningPeopleBuildings.Remove(bo);
                processAdjoiningPeopleDemolishing(bo);
            }

        }
    }

}

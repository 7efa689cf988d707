/*
 * Fresco job; on finish it marks the child building as coloured, adds one to the global fresco
 * counter and finishes the building's task.
 */
using ni.@async;
using ni.game.based;
using game.grid;

namespace game.features
{
    public class FrescoBuildingFeature : BuildingJob
    {
        public FrescoBuildingFeature() : base()
        {
        }

        protected override void onFinishJob()
        {
            BuildingObject buildingObject = gameObject.GetComponentInChildren<BuildingObject>();

            buildingObject.setColored( true );

            ni.Core.logicManager.getVariable("global.all.fresco.counter").inc( 1 );

            buildingObject.finishTask();
        }
    }
}

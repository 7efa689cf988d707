/*
 * Repair job; on finish it clears the child building's broken flag and finishes its task.
 */
using ni.@async;
using ni.game.based;
using game.grid;

namespace game.features
{
    public class RepairBuildingFeature : BuildingJob
    {
        public RepairBuildingFeature() : base()
        {
        }

        protected override void onFinishJob()
        {
            BuildingObject buildingObject = gameObject.GetComponentInChildren<BuildingObject>();

            buildingObject.setBroken( false );

            buildingObject.finishTask();
        }
    }
}

/*
 * Statue job; on finish it plays the "bast" sound, marks the child building as having a statue and
 * finishes its task.
 */
using ni;
using ni.core;
using ni.@async;
using ni.game.based;
using game.grid;

namespace game.features
{
    public class StatueBuildingFeature : BuildingJob
    {
        public StatueBuildingFeature() : base()
        {
        }

        protected override void onFinishJob()
        {
            Core.audioManager.playSound("bast", false, MasterAudioGroups.Sounds);
            BuildingObject buildingObject = gameObject.GetComponentInChildren <BuildingObject>();

            buildingObject.setHasStatue( true );

            buildingObject.finishTask();
        }
    }
}

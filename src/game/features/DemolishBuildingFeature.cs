/*
 * Demolition job; when the base timer fires, it finishes the child BuildingObject with
 * finishDemolishTask rather than finishTask.
 */
using ni.ee;
using ni.ee.components;
using UnityEngine;
using ni.events;
using ni.game.gameresources.events;
using ni.game.based;
using ni.@async;
using game.grid;

namespace game.features
{
    public class DemolishBuildingFeature : BuildingJob
    {
        public DemolishBuildingFeature() : base()
        {
        }

        protected override void onFinishJob()
        {
            BuildingObject buildingObject = gameObject.GetComponentInChildren<BuildingObject>();

            buildingObject.finishDemolishTask();
        }
    }
}

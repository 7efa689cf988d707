/*
 * Build and upgrade job. On finish, a building moving from level -1 (not yet built) may spawn a
 * unit that walks into it: a Passer for housing, or a Security unit for barracks after a delay. It
 * then raises the upgrade level by one and bumps the matching global built counters.
 */
using System.Collections.Generic;
using UnityEngine;
using ni;
using ni.core;
using ni.@async;
using ni.ai.b3;
using ni.game.based;
using game.grid;
using game;
using app.egypt;
using egypt;

namespace game.features
{
    public class UpgradeBuildingFeature : BuildingJob
    {
        public UpgradeBuildingFeature() : base()
        {
        }

        /// <summary>
        /// The path starts from the building's cell, or from the road nearest a child named "Gates"
        /// when one exists, and leads from the closest base.
        /// </summary>
        private List<EgyptPathNode> getTargetPath( BuildingObject buildingObject )
        {
            int cellIndex = buildingObject.getCellIndex();

            var gates = buildingObject.getChildByName<BaseObject>("Gates");

            if (gates != null)
            {
                cellIndex = WorkerBaseFeature.getClosestRoad(gates.transform.position);
            }
            WorkerBaseFeature parentBase;
            return WorkerBaseFeature.getPathFromClosestBase(cellIndex, out parentBase);
        }

        /// <summary>
        /// The unit is parked, activated and unparked at the path's first point. It is then given
        /// the "runHome" tree, and its target is set from the checkpoints built from the path.
        /// </summary>
        private void goIntoBuilding( Person passer, List<EgyptPathNode> path )
        {
            passer.myFaceComponent.parking();
            passer.setActive( true );
            passer.unParking( path[ 0 ].myPoint );
            passer.setRootTask( AIEngine.getBTree( "runHome" ) );
            passer.myTargetComponent.myTarget = passer.myPathFollowerComponent.prepareCheckpoints( path );
        }

        protected override void onFinishJob()
        {
            BuildingObject buildingObject = gameObject.GetComponentInChildren <BuildingObject>();

            // The unbraced second if is nested in the first, so spawning needs normal FPS, both
            // unit settings on, level -1 and the housing group.
            if ( ( ! BaseBootManager.LowFPSDetected ) && ( EgyptSourcesConstants.useSecondaryCharacters ) && ( EgyptSourcesConstants.useCitizens ) )
            if ((buildingObject.getUpgradeLevel() == -1) && (buildingObject.getBuildingInfo().myGroup == EgyptBuildingGroups.Enum.housing))
            {
                var path = getTargetPath( buildingObject );

                var passer = EgyptUnitsManager.placeUnit<Passer>(path[0].myPoint);

                goIntoBuilding( passer, path );
            }

            // These checks also read the level before it is raised below; the delayed delegate
            // computes its path later, when the job runs.
            if ( ( ! BaseBootManager.LowFPSDetected ) && ( EgyptSourcesConstants.useSecondaryCharacters ) && ( EgyptSourcesConstants.useCitizens ) )
            if ((buildingObject.getUpgradeLevel() == -1) && (buildingObject.getBuildingInfo().myName == "BARRACKS"))
            {
                // wait for building ready
                Core.gameplayProcessor.queueJob(200, delegate ()
                {
                    var path = getTargetPath( buildingObject );

                    var passer = EgyptUnitsManager.placeUnit<Security>(path[0].myPoint);

                    goIntoBuilding( passer, path );
                }, "AddPassersJob", true, 7);
            }

            // Raising the level after the spawn checks keeps them seeing -1 for a first build.
            buildingObject.setUpgradeLevel( buildingObject.getUpgradeLevel() + 1 );

            // Level 0 means just built, so the global and per-type built counters each rise by
            // one.
            if ( buildingObject.getUpgradeLevel() == 0 )
            {
                Core.logicManager.getVariable("global.all.built.counter").inc( 1 );
                Core.logicManager.getVariable("global." + buildingObject.getBuildingInfo().myType + ".built.counter").inc( 1 );
            }
            else
            if ( buildingObject.getUpgradeLevel() > 0 )
            {
                // Upgrades count under the displayed level, which is one above the stored level: a
                // stored 1 increments "global.all.level2.built.counter".
                Core.logicManager.getVariable("global.all.level" + ( buildingObject.getUpgradeLevel() + 1 ) + ".built.counter").inc( 1 );
            }

            buildingObject.finishTask();
        }
    }
}

/*
 * Occupation job. It never starts a timer: it adds the job's workers as occupants, announces the
 * occupation and then waits. It ends only when a HouseRescueEvent arrives for this same building,
 * and then it clears the building's occupied flag.
 */
using System;
using ni;
using ni.@async;
using ni.game.based;
using game.grid;
using ni.core;
using ni.game.gameresources.events;
using ni.events;
using events;

namespace game.features
{
    public class OccupationBuildingFeature : BuildingJob
    {
        public OccupationBuildingFeature() : base()
        {
        }

        protected override void onFinishJob()
        {
            BuildingObject buildingObject = gameObject.GetComponentInChildren<BuildingObject>();

            buildingObject.setOccupied( false );

            buildingObject.finishTask();
        }

        /// <summary>
        /// Replaces the base start without calling it, so jobTime and jobType are ignored and no
        /// sound or finish job is queued.
        /// </summary>
        protected override void onStartJob( WorkersJobEvent job, int jobTime, Type jobType )
        {
            var buildingObject = gameObject.GetComponentInChildren <BuildingObject>();

            buildingObject.addOccupants( job.getWorkers() );
            buildingObject.applyCurrentState( false );

            Core.eventRouter.fireEvent( new ActionEvent( "banditOccupiedBuilding", buildingObject ) );

            // The handler compares by building reference, so rescues of other buildings are
            // ignored; on a match it completes, finishes and destroys itself like the base finish
            // job.
            listenEvents<HouseRescueEvent>( delegate ( HouseRescueEvent evt )
            {
                if ( evt.buildingObject == buildingObject )
                {
                    job.setCompleted( true );

                    onFinishJob();

                    UnityEngine.Object.Destroy( this );
                }
            }, false );
        }
    }
}

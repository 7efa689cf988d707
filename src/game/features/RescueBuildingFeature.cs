/*
 * Rescue job with a fixed duration, replacing the base start. It plays a random combat strike at
 * once and then again on a flagged job every 500. After 10000 it completes the job, stops the
 * combat sound, clears the occupation and destroys itself. It then fires HouseRescueEvent for the
 * building, which ends a waiting occupation job there.
 */
using System;
using ni;
using ni.@async;
using ni.game.based;
using game.grid;
using ni.core;
using ni.game.gameresources.events;
using events;

namespace game.features
{
    public class RescueBuildingFeature : BuildingJob
    {
        public RescueBuildingFeature() : base()
        {
        }

        protected override void onFinishJob()
        {
            BuildingObject buildingObject = gameObject.GetComponentInChildren <BuildingObject>();

            buildingObject.setOccupied( false );

            buildingObject.finishTask();
        }

        protected override void onStartJob( WorkersJobEvent job, int jobTime, Type jobType )
        {
            var buildingObject = gameObject.GetComponentInChildren <BuildingObject>();

            buildingObject.applyCurrentState( false );

            Core.gameplayProcessor.queueJob(0, delegate ()
            {
                System.Random random = new System.Random();
                // Next(7) + 1 yields 1 to 7, so the sound name runs from "Combat/Combat_strike_1"
                // to "Combat/Combat_strike_7".
                Core.audioManager.playSound("Combat/Combat_strike_" + (random.Next(7) + 1), false, MasterAudioGroups.Sounds);
            }, "preCombatSound");

            var combatSound = Core.gameplayProcessor.queueJob(500, delegate ()
            {
                System.Random random = new System.Random();
                Core.audioManager.playSound("Combat/Combat_strike_" + (random.Next(7) + 1), false, MasterAudioGroups.Sounds);
            }, "combatSound", true);

            // This finish job is queued locally rather than in myJob.
            Core.gameplayProcessor.queueJob( 10000, delegate() 
            {
                job.setCompleted( true );

                Core.gameplayProcessor.cancelJob(combatSound);

                onFinishJob();

                UnityEngine.Object.Destroy( this );

                // The event fires after this component is destroyed; an occupation job on the same
                // building matches it and runs its own finish.
                HouseRescueEvent.fire( buildingObject );
            }, "RescueBuildingFeature" );
        }
    }
}

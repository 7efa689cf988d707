/*
 * Base component for a timed piece of work on a building. startJob calls the virtual onStartJob.
 * onStartJob resets the building's state, picks sound jobs from the job type's full name and
 * queues a finish job for jobTime. When the finish job fires, it marks the worker job complete,
 * cancels the sound, calls the onFinishJob hook and destroys this component. Subclasses override
 * onFinishJob for the building change, and some replace onStartJob entirely.
 */
using System;
using ni;
using ni.@async;
using ni.game.based;
using game.grid;
using ni.core;
using events;

namespace game.features
{
    public class BuildingJob : FeatureObject
    {
        /// <summary>
        /// myJob holds the pending finish job and mySoundJob the stored sound job; both are
        /// cancelled if the component is destroyed first.
        /// </summary>
        private FunctionJob myJob;
        private FunctionJob mySoundJob;

        public BuildingJob()
        {
        }

        /// <summary>
        /// The pending jobs are cancelled so their callbacks cannot run after the component is
        /// gone; the fields are then nulled.
        /// </summary>
        protected override void onDestroyEvent()
        {
            if ( myJob != null )
            {
                Core.gameplayProcessor.cancelJob( myJob );
                myJob = null;
            }
            if ( mySoundJob != null )
            {
                Core.gameplayProcessor.cancelJob( mySoundJob );
                mySoundJob = null;
            }
            base.onDestroyEvent();
        }

        protected virtual void onStartJob( WorkersJobEvent job, int jobTime, Type jobType )
        {
            var buildingObject = gameObject.GetComponentInChildren <BuildingObject>();
            buildingObject.applyCurrentState( false );

            FunctionJob jobSound = null;
            // The match is on the full type name, so moving or renaming a feature class stops its
            // sound from playing. Types with no case play nothing.
            switch (jobType.ToString())
            {
                case "game.features.RepairBuildingFeature":
                    jobSound = Core.gameplayProcessor.queueJob(750, delegate ()
                    {
                        Core.audioManager.playSound("building_repair", false, MasterAudioGroups.Sounds);
                    }, "repairSound", true);
                    break;

                case "game.features.UpgradeBuildingFeature":
                    jobSound = Core.gameplayProcessor.queueJob(750, delegate ()
                    {
                        if (buildingObject.getUpgradeLevel() == -1)
                        {
                            Core.audioManager.playSound("building_build", false, MasterAudioGroups.Sounds);
                        }
                        else
                        {
                            Core.audioManager.playSound("building_upgrade", false, MasterAudioGroups.Sounds);
                        }
                    }, "buildSound", true);
                    break;

                case "game.features.DemolishBuildingFeature":
                    jobSound = Core.gameplayProcessor.queueJob(750, delegate ()
                    {
                        Core.audioManager.playSound("building_build", false, MasterAudioGroups.Sounds);
                    }, "buildSound", true);
                    // The demolition sound plays once at half the job time, so a jobTime of 4000
                    // gives 2000. It is kept in no field.
                    Core.gameplayProcessor.queueJob(jobTime / 2, delegate ()
                    {
                        Core.audioManager.playSound("building_demolish_long", false, MasterAudioGroups.Sounds);
                    }, "buildSound");
                    break;

                case "game.features.OccupationBuildingFeature":
                    // Occupation plays its sound at once and queues no job, so jobSound stays
                    // null.
                    Core.audioManager.playSound("building_occupation", false, MasterAudioGroups.Sounds);
                    break;

                case "game.features.FrescoBuildingFeature":
                    jobSound = Core.gameplayProcessor.queueJob(0, delegate ()
                    {
                        Core.audioManager.playSound("Painting", false, MasterAudioGroups.Sounds);
                    },"frescoSound");
                    // The second job replaces the first in jobSound, so the flagged 2090 job is
                    // the one stored and later cancelled.
                    jobSound = Core.gameplayProcessor.queueJob(2090, delegate ()
                    {
                        Core.audioManager.playSound("Painting", false, MasterAudioGroups.Sounds);
                    }, "frescoSound", true);
                    break;

                case "game.features.StatueBuildingFeature":
                    jobSound = Core.gameplayProcessor.queueJob(750, delegate ()
                    {
                        Core.audioManager.playSound("building_upgrade", false, MasterAudioGroups.Sounds);
                    }, "statueSound", true);
                    break;

                default:
                break;

            }

            mySoundJob = jobSound;

            // Completion order matters: the job is marked complete and the sound is stopped before
            // onFinishJob, and the component is destroyed last.
            myJob = Core.gameplayProcessor.queueJob( jobTime, delegate()
            {
                job.setCompleted( true );
                if (jobSound != null)
                {
                    Core.gameplayProcessor.cancelJob(jobSound);
                }
                onFinishJob();
                UnityEngine.Object.Destroy( this );
            }, "JobFinished" );
        }

        protected virtual void onFinishJob()
        {
        }

        /// <summary>
        /// Public entry point; subclasses change behaviour by overriding onStartJob or onFinishJob.
        /// </summary>
        public void startJob( WorkersJobEvent job, int jobTime, Type jobType )
        {
            onStartJob( job, jobTime, jobType );
        }
    }
}

/*
 * Behaviour-tree leaf that gives a free worker the next job from its labor exchange and plans the
 * route to it. A parked worker gets a path from a barracks gate (security role only) or from the
 * closest worker base, and is unparked at the path's first node. A moving worker gets a path from
 * its current checkpoint. On success the job is stored in JobComponent and the worker is added to
 * it; the job leaves the exchange once no more workers are needed.
 */
using System.Collections.Generic;
using game.ee;
using game.ee.components;
using game.features;
using ni;
using ni.ai.b3;
using ni.ee;
using ni.ee.components;
using ni.game.based;
using ni.time;
using UnityEngine;

namespace game.ai.nodes
{
    public class FindJob : Node
    {
        public FindJob() : base("FindJob")
        {
        }

        /// <summary>
        /// Realtime before which the next security start is staggered. It is kept on this node
        /// instance, so it spans every entity this instance runs for.
        /// </summary>
        private float myNextSecurityStartTime = 0;

        public override NodeResult doJob(Entity entity, Blackboard blackboard, NodeResult childResult = NodeResult.Running)
        {
            game.ee.components.JobComponent jobComponent = entity.getComponent<game.ee.components.JobComponent>(JobComponent.index);
            // Failure here, unlike the Success returns below, means a job is already held.
            if (jobComponent.myCommand != null)
            {
                return NodeResult.Failure;
            }

            RoleComponent roleComponent = entity.getComponent<RoleComponent>(RoleComponent.index);
            LaborExchange laborExchange = jobComponent.myLaborExchange;
            // Success on this and the other early returns does not mean a job was taken; no job is
            // assigned on them.
            if (laborExchange.jobsCount() == 0)
            {
                return NodeResult.Success;
            }

            events.WorkersJobEvent job = laborExchange.getJob();
            if (job == null)
            {
                return NodeResult.Success;
            }

            FaceComponent faceComponent = entity.getComponent<FaceComponent>(FaceComponent.index);
            ni.ee.components.TargetComponent targetComponent = entity.getComponent<ni.ee.components.TargetComponent>(ni.ee.components.TargetComponent.index);
            PathFollowerComponent pathFollowerComponent = entity.getComponent<PathFollowerComponent>(PathFollowerComponent.index);

            if (faceComponent.myIsParked)
            {
                int closestRoadIndex = 0;

                EgyptPathNode jobPoint = faceComponent.myPerson.getJobPoint(job);
                List<EgyptPathNode> path = null;
                // Security workers first try to start from a barracks gate. Each building named
                // "building:barracks" or "barracks" that has gates is tried in list order. The
                // first gate road that reaches the job point gives the path.
                if (roleComponent.myRole == "game.Security")
                {
                    List<BuildingObject> buildings = app.EgyptBootManager.getBuildingsManager().getBuildings();

                    for (int i = 0; i < buildings.Count; i++)
                    {
                        BuildingObject building = buildings[i];
                        
                        
                        if (building.name == "building:barracks" || building.name == "barracks")
                        {
                            BaseObject gateBuilding = building.getGates();
                            if (gateBuilding != null)
                            {
                                closestRoadIndex = WorkerBaseFeature.getClosestRoad(gateBuilding.transform.position);
                                path = WorkerBaseFeature.getPathFinder().search(closestRoadIndex, jobPoint.index);

                                if (path != null)
                                {
                                    break;
                                }
                            }
                        }
                    }

                }

                WorkerBaseFeature closestBase;
                // Other roles, and security with no reachable barracks, start from the closest
                // worker base. The road cell nearest the job point is the goal.
                if (path == null)
                {
                    path = WorkerBaseFeature.getPathFromClosestBase(
                        WorkerBaseFeature.getClosestRoad(jobPoint.myPoint),
                        out closestBase
                    );

                    // With no base found, the job point is passed to unlockBuildingRoadCell and
                    // the job is not assigned to this worker.
                    if (closestBase == null)
                    {
                        Debug.LogError("Cannot find closest base to cell: " + jobPoint.index);
                        job.unlockBuildingRoadCell(jobPoint);
                        return NodeResult.Success;
                    }

                    closestRoadIndex = closestBase.getClosestRoad();
                }

                // prepareCheckpoints stores the path, sets the current checkpoint to 1 and returns
                // that node's point as the first target.
                targetComponent.myTarget = pathFollowerComponent.prepareCheckpoints(path);
                
                // Security starts are spaced 0.3 s apart. A guard at t=5.0 starts with no delay
                // and sets the next time to 5.3. A second guard at t=5.1 finds 5.3 still ahead and
                // is queued with a 300 ms delay.
                if (roleComponent.myRole == "game.Security")
                {
                    int delayMilliseconds = 0;
                    float realtimeSinceStartup = TimeManager.getRealtimeSinceStartup(false);
                    if (myNextSecurityStartTime > realtimeSinceStartup)
                    {
                        delayMilliseconds = 300;                        
                    }

                    Core.gameplayProcessor.queueJob(delayMilliseconds, () =>
                    {
                        pathFollowerComponent.setMovingDelay(0);
                        faceComponent.myPerson.unParking(path[0].myPoint);
                    }, "Start security", false, 0);

                    myNextSecurityStartTime = realtimeSinceStartup + 0.3f;
                    
                }
                else
                {
                    faceComponent.myPerson.unParking(path[0].myPoint);
                }
            }
            else
            {
                // A worker that is not parked gets a new path starting at the checkpoint it is
                // currently targeting.
                List<EgyptPathNode> checkpoints = pathFollowerComponent.myCheckpoints;
                int currentCheckpoint = pathFollowerComponent.myCurrentCheckpoint;
                // An out-of-range index, such as one past the last checkpoint, gives Success
                // without taking the job.
                if (currentCheckpoint < 0 || currentCheckpoint >= checkpoints.Count)
                {
                    return NodeResult.Success;
                }
                
                EgyptPathNode startPathPoint = checkpoints[currentCheckpoint];
                PathFinder pathFinder = WorkerBaseFeature.getPathFinder();
                EgyptPathNode jobPoint = faceComponent.myPerson.getJobPoint(job);
                
                List<EgyptPathNode> path = pathFinder.search(startPathPoint.index, jobPoint.index);
                if (path == null)
                {
                    job.unlockBuildingRoadCell(jobPoint);
                    return NodeResult.Success;
                }

                targetComponent.myTarget = pathFollowerComponent.prepareCheckpoints(path);
            }

            jobComponent.myCommand = job;
            job.addWorker(faceComponent.myPerson);
            // WORKERS_COUNT counts the workers still needed. For example, 2 becomes 1 and the job
            // stays offered; 1 becomes 0 and removeJob is called.
            job.WORKERS_COUNT--;
            if (job.WORKERS_COUNT == 0)
            {
                laborExchange.removeJob();
            }
            
            return NodeResult.Success;
        }
    }
}

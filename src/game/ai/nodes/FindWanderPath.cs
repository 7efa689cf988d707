/*
 * Leaf that sends a worker to a random road cell. A parked worker is unparked at the closest
 * worker base and follows a path from that base. A moving worker follows a path from the road cell
 * nearest its position. When no path exists it fails and leaves the current checkpoints untouched.
 */
using System.Collections.Generic;
using game.ee;
using game.ee.components;
using game.features;
using ni;
using ni.ai.b3;
using ni.ai.steering.velocity;
using ni.ee;
using ni.ee.components;
using ni.utils.debug;
using ni.utils.math;

namespace game.ai.nodes
{
    public class FindWanderPath : Node
    {
        public FindWanderPath() : base("FindWanderPath")
        {
        }

        public override NodeResult doJob(Entity entity, Blackboard blackboard, NodeResult childResult = NodeResult.Running)
        {
            FaceComponent faceComponent = entity.getComponent<FaceComponent>(FaceComponent.index);
            TransformComponent transformComponent = entity.getComponent<TransformComponent>(TransformComponent.index);
            ni.ee.components.TargetComponent targetComponent = entity.getComponent<ni.ee.components.TargetComponent>(ni.ee.components.TargetComponent.index);
            PathFollowerComponent pathFollowerComponent = entity.getComponent<PathFollowerComponent>(PathFollowerComponent.index);

            List<int> road = EgyptLevel.getLevelGridData().getRoad();
            // The goal is the random value's remainder by the road count. For example, with 40
            // road cells and a random value of 93, the goal is road[13].
            int endRandomRoadCellIndex = NIMathUtils.rndInt() % road.Count;
            
            if (faceComponent.myIsParked)
            {
                WorkerBaseFeature closestBase;
                List<features.EgyptPathNode> path = WorkerBaseFeature.getPathFromClosestBase(road[endRandomRoadCellIndex], out closestBase);
                if (path == null)
                {
                    return NodeResult.Failure;
                }
                // Unparking happens only after a path is found, so a failed search leaves the
                // worker parked.
                faceComponent.myPerson.unParking(closestBase.transform.position);
                targetComponent.myTarget = pathFollowerComponent.prepareCheckpoints(path);
            }
            else
            {
                // The search starts at the road cell closest to the entity's transform, not at its
                // current checkpoint.
                int closestRoad = WorkerBaseFeature.getClosestRoad(transformComponent.myTransform.position);
                List<features.EgyptPathNode> path = WorkerBaseFeature.getPathFinder().search(closestRoad, road[endRandomRoadCellIndex]);
                if (path == null)
                {
                    return NodeResult.Failure;
                }
                targetComponent.myTarget = pathFollowerComponent.prepareCheckpoints(path);
            }
            
            return NodeResult.Success;
        }
    }
}

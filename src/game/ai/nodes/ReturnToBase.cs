/*
 * Leaf that sends a worker back to the closest worker base, using the base path found for the road
 * cell nearest the entity.
 */
using game.ee;
using game.features;
using ni.ai.b3;
using ni.ee;
using ni.ee.components;

namespace game.ai.nodes
{
    public class ReturnToBase : Node {
        
        public ReturnToBase() : base("ReturnToBase") {}

        public override NodeResult doJob(Entity entity, Blackboard blackboard, NodeResult childResult = NodeResult.Running)
        {
            TransformComponent transformComponent = entity.getComponent<TransformComponent>(TransformComponent.index);
            int closestRoadIndex = WorkerBaseFeature.getClosestRoad(transformComponent.myTransform.position);

            WorkerBaseFeature closestBase;
            var path = WorkerBaseFeature.getPathFromClosestBase(closestRoadIndex, out closestBase);
            // With no path it still succeeds and leaves the previous checkpoints in place.
            if (path == null)
            {
                return NodeResult.Success;
            }

            // The path is reversed in place, so the end at which FindJob unparks workers becomes
            // the goal and the entity's road cell comes first.
            path.Reverse();
                
            PathFollowerComponent pathFollowerComponent = entity.getComponent<PathFollowerComponent>(PathFollowerComponent.index);
            ni.ee.components.TargetComponent targetComponent = entity.getComponent<ni.ee.components.TargetComponent>(ni.ee.components.TargetComponent.index);
                
            targetComponent.myTarget = pathFollowerComponent.prepareCheckpoints(path);
            return NodeResult.Success;
        }

    }
}

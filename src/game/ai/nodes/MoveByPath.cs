/*
 * Leaf that turns the current target into a movement request by setting the path follower's moving
 * flag and a 2D direction toward the target. It does not advance checkpoints itself.
 */
using game.ee;
using ni.ai.b3;
using ni.ee;
using ni.ee.components;
using ni.time;
using ni.utils.debug;
using UnityEngine;

namespace game.ai.nodes
{
    public class MoveByPath : Node
    {
        public MoveByPath() : base("MoveByPath")
        {
        }

        public override NodeResult doJob(Entity entity, Blackboard blackboard, NodeResult childResult = NodeResult.Running)
        {
            PathFollowerComponent pathFollowerComponent = entity.getComponent<PathFollowerComponent>(PathFollowerComponent.index);
            // Fails once the current index equals the checkpoint count, which means the path is
            // finished.
            if (pathFollowerComponent.myCheckpoints.Count == pathFollowerComponent.myCurrentCheckpoint)
            {
                return NodeResult.Failure;
            }

            // While a moving delay lies in the future, the node succeeds without requesting
            // movement.
            if (pathFollowerComponent.myMovingDelayingTillTime > TimeManager.getRealtimeSinceStartup(false))
            {
                return NodeResult.Success;
            }
                
            TransformComponent transformComponent = entity.getComponent<TransformComponent>(TransformComponent.index);
            ni.ee.components.TargetComponent targetComponent = entity.getComponent<ni.ee.components.TargetComponent>(ni.ee.components.TargetComponent.index);
                
            // Only x and y are used, and the result is not normalized. For example, target (3, 4)
            // from position (1, 1) gives direction (2, 3).
            Vector2 direction = new Vector2(
                targetComponent.myTarget.x - transformComponent.myTransform.position.x,
                targetComponent.myTarget.y - transformComponent.myTransform.position.y
            );

            pathFollowerComponent.myMoving = true;
            pathFollowerComponent.myMoveDirection = direction;
            
            return NodeResult.Success;
        }
    }
}

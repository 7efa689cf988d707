/*
 * Condition leaf that succeeds while the path follower has at least two checkpoints and its
 * current index still lies inside the list.
 */
using game.ee;
using ni.ai.b3;
using ni.ee;
using UnityEngine;

namespace game.ai.nodes
{
    public class IfHasPath : Node
    {
        public IfHasPath() : base("IfHasPath")
        {
        }

        public override NodeResult doJob(Entity entity, Blackboard blackboard, NodeResult childResult = NodeResult.Running)
        {
            PathFollowerComponent pathFollowerComponent = entity.getComponent<PathFollowerComponent>(PathFollowerComponent.index);

            // For example, 3 checkpoints with a current index of 3 means the path is finished, and
            // the node fails.
            if (pathFollowerComponent.myCheckpoints.Count < 2 || pathFollowerComponent.myCurrentCheckpoint >= pathFollowerComponent.myCheckpoints.Count)
            {
                return NodeResult.Failure;
            }
            
            return NodeResult.Success;
        }
    }
}

/*
 * Leaf that, on a right mouse click, builds a straight path from the entity's position to the
 * clicked world point and makes that point the target. Without a click it fails.
 */
using System.Collections.Generic;
using game.ee;
using game.ee.components;
using ni;
using ni.ai.b3;
using ni.ee;
using ni.ee.components;
using UnityEngine;

namespace game.ai.nodes
{
    public class FindPathToMouseClick : Node
    {
        public FindPathToMouseClick() : base("FindPathToMouseClick")
        {
        }

        public override NodeResult doJob(Entity entity, Blackboard blackboard, NodeResult childResult = NodeResult.Running)
        {
            if (Core.windowManager.isRBClicked())
            {
                TransformComponent transformComponent = entity.getComponent<TransformComponent>(TransformComponent.index);
                ni.ee.components.TargetComponent targetComponent = entity.getComponent<ni.ee.components.TargetComponent>(ni.ee.components.TargetComponent.index);
                PathFollowerComponent pathFollowerComponent = entity.getComponent<PathFollowerComponent>(PathFollowerComponent.index);
                
                // These path nodes carry only a point; the other constructor arguments are left
                // null or zero.
                List<features.EgyptPathNode> path = new List<features.EgyptPathNode>();
                path.Add(new features.EgyptPathNode(null, 0, 0, 0, transformComponent.myTransform.position));
                Vector3 target = Camera.main.ScreenToWorldPoint(Core.windowManager.getMousePoint());
                // The click point is added twice, giving three nodes. prepareCheckpoints starts at
                // index 1, so the first target is the click point and the next checkpoint is that
                // same point.
                path.Add(new features.EgyptPathNode(null, 0, 0, 0, target));
                path.Add(new features.EgyptPathNode(null, 0, 0, 0, target));
                
                targetComponent.myTarget = pathFollowerComponent.prepareCheckpoints(path);
                
                return NodeResult.Success;
            }

            return NodeResult.Failure;
        }
    }
}

/*
 * Leaf that aims the entity at a fixed x, y point. It places the target there at the entity's own
 * z, then turns the real orientation toward it and converts it.
 */
using ni.ai.b3;
using ni.ai.steering;
using ni.ee;
using ni.ee.components;
using UnityEngine;

namespace game.ai.nodes
{
    public class SetTarget : Node
    {
        private float myX;
        private float myY;

        public SetTarget(float x, float y) : base("setTarget")
        {
            myX = x;
            myY = y;
        }

        public override NodeResult doJob(Entity entity, Blackboard blackboard, NodeResult childResult = NodeResult.Running)
        {
            TransformComponent transformComponent = entity.getComponent<TransformComponent>(TransformComponent.index);
            ni.ee.components.TargetComponent targetComponent = entity.getComponent<ni.ee.components.TargetComponent>(ni.ee.components.TargetComponent.index);
            OrientationComponent orientationComponent = entity.getComponent<OrientationComponent>(OrientationComponent.index);
            
            // Keeping the current z makes the direction below purely planar. For example, target
            // (2, 0) from (0, 0, 5) gives direction (2, 0, 0).
            targetComponent.myTarget = new Vector3(
                this.myX,
                this.myY,
                transformComponent.myTransform.position.z
            );
            
            var direction = targetComponent.myTarget - transformComponent.myTransform.position;
            // convertOrientation is called only after the real orientation is updated, so it works
            // from the new heading.
            orientationComponent.myRealOrientation = SteeringVelocityUtils.vectorToOrientation(direction);
            orientationComponent.convertOrientation();
            return NodeResult.Success;
        }
    }
}

/*
 * Leaf that picks a short wander target on water and sets a two-node straight path to it. A static
 * cooldown throttles attempts. The target must lie inside fixed bounds, be more than 1.6 units
 * from islands and pass findWaterPoint, or the node fails.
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
using ni.time;
using UnityEngine;

namespace game.ai.nodes
{
    public class FindWanderWaterPath : Node
    {
        /// <summary>
        /// The cooldown is static, so one attempt blocks every entity and instance for the next
        /// 0.15 s. Each call that finds it positive subtracts the gameplay delta, so several
        /// callers in one frame drain it faster.
        /// </summary>
        private static float myCoolDownTime = 0;
        public FindWanderWaterPath() : base("FindWanderWaterPath")
        {
        }

        private WanderController myWanderController = new WanderController(1, 0.3f, 1.3f, 0);
        
        public override NodeResult doJob(Entity entity, Blackboard blackboard, NodeResult childResult = NodeResult.Running)
        {
            if (myCoolDownTime > 0)
            {
                myCoolDownTime -= TimeManager.deltaTimeForGameplay;
                return NodeResult.Failure; 
            }
            
            // The cooldown is set before the target is checked, so rejected targets also start it.
            myCoolDownTime = 0.15f;
            
            TransformComponent transformComponent = entity.getComponent<TransformComponent>(TransformComponent.index);
            OrientationComponent orientationComponent = entity.getComponent<OrientationComponent>(OrientationComponent.index);
            IslandsComponent islandsComponent = entity.getComponent<IslandsComponent>(IslandsComponent.index);
            PathFollowerComponent pathFollowerComponent = entity.getComponent<PathFollowerComponent>(PathFollowerComponent.index);
            ni.ee.components.TargetComponent targetComponent = entity.getComponent<ni.ee.components.TargetComponent>(ni.ee.components.TargetComponent.index);
            
            Vector3 target = myWanderController.calculate(transformComponent.myTransform.position, orientationComponent.myRealOrientation);
            
            // Targets outside x in [-10, 10] or y in [-5.4, 5.4] are rejected; for example, x =
            // 10.2 fails.
            if (target.x < -10 || target.x > 10 || target.y < -5.4f || target.y > 5.4f)
            {
                return NodeResult.Failure;
            }
            
            IslandsManager islands = islandsComponent.myIslands;
            if (islands.distanceMoreThan(target, 1.6f) &&  islands.findWaterPoint(target))
            {
                List<features.EgyptPathNode> path = new List<features.EgyptPathNode>();
                path.Add(new features.EgyptPathNode(null, 0, 0, 0, transformComponent.myTransform.position));
                path.Add(new features.EgyptPathNode(null, 0, 0, 0, target));
                
                targetComponent.myTarget = pathFollowerComponent.prepareCheckpoints(path);
                
                return NodeResult.Success;
            }

            return NodeResult.Failure;
        }
    }
}

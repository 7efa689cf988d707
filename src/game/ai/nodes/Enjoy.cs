/*
 * Leaf that keeps an entity in its "win" animation for two seconds of gameplay time after
 * EnjoyComponent.setEnjoy was last called. After that it ends the enjoy state and fails.
 */
using game.ee.components;
using ni;
using ni.ai.b3;
using ni.ai.steering.velocity;
using ni.ee;
using ni.ee.components;
using ni.utils.debug;
using ni.utils.math;
using UnityEngine;

namespace game.ai.nodes
{
    public class Enjoy : Node
    {
        public Enjoy() : base("Enjoy")
        {
        }

        public override NodeResult doJob(Entity entity, Blackboard blackboard, NodeResult childResult = NodeResult.Running)
        {
            EnjoyComponent enjoyComponent = entity.getComponent<EnjoyComponent>(EnjoyComponent.index);
            
            // Measures the time since the last setEnjoy call. For example, a stamp of 10.0 checked
            // at 11.5 gives 1.5, so the animation keeps playing.
            if (enjoyComponent.getEnjoyingTime() < 2f)
            {
                game.ee.components.AnimationComponent animationComponent = entity.getComponent<game.ee.components.AnimationComponent>(game.ee.components.AnimationComponent.index);
                animationComponent.mySetAnimation = "win";
                return NodeResult.Success;
            }
            else
            {
                // Clearing the flag makes IfEnjoying fail on later ticks. It also restamps the
                // time.
                enjoyComponent.setEnjoy(false);
                return NodeResult.Failure;
            }
        }
    }
}

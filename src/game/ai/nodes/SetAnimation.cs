/*
 * Leaf that requests a fixed animation name and ends any enjoy state, so IfEnjoying fails
 * afterwards.
 */
using game.ee.components;
using ni.ai.b3;
using ni.ee;

namespace game.ai.nodes
{
    public class SetAnimation : Node
    {
        private string myAnimation;
        
        public SetAnimation(string animation) : base("SetAnimation")
        {
            myAnimation = animation;
        }

        public override NodeResult doJob(Entity entity, Blackboard blackboard, NodeResult childResult = NodeResult.Running)
        {
            game.ee.components.AnimationComponent animationComponent = entity.getComponent<game.ee.components.AnimationComponent>(game.ee.components.AnimationComponent.index);
            animationComponent.mySetAnimation = myAnimation;
            game.ee.components.EnjoyComponent enjoyComponent = entity.getComponent<game.ee.components.EnjoyComponent>(game.ee.components.EnjoyComponent.index);
            // setEnjoy(false) also restamps the time that getEnjoyingTime measures from.
            enjoyComponent.setEnjoy(false);
            return NodeResult.Success;
        }
    }
}

/*
 * Condition leaf that succeeds while EnjoyComponent's flag is set. RemoveJob turns the flag on;
 * Enjoy and SetAnimation turn it off.
 */
using game.ee.components;
using ni.ai.b3;
using ni.ee;

namespace game.ai.nodes
{
    public class IfEnjoying : Node
    {
        public IfEnjoying() : base("IfEnjoying")
        {
        }

        public override NodeResult doJob(Entity entity, Blackboard blackboard, NodeResult childResult = NodeResult.Running)
        {
            EnjoyComponent enjoyComponent = entity.getComponent<EnjoyComponent>(EnjoyComponent.index);
            if (enjoyComponent.isEnjoying())
            {
                return NodeResult.Success;
            }

            return NodeResult.Failure;
        }
    }
}

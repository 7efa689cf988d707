/*
 * Condition leaf that succeeds when the entity's job reports completion, and also when it has no
 * job at all.
 */
using game.ee.components;
using ni.ai.b3;
using ni.ee;

namespace game.ai.nodes
{
    public class IfJobCompleted : Node
    {
        public IfJobCompleted() : base("IfJobCompleted")
        {
        }

        public override NodeResult doJob(Entity entity, Blackboard blackboard, NodeResult childResult = NodeResult.Running)
        {
            JobComponent jobComponent = entity.getComponent<JobComponent>(JobComponent.index);
            if (jobComponent.myCommand == null || jobComponent.myCommand.isCompleted())
            {
                return NodeResult.Success;
            }

            return NodeResult.Failure;
        }
    }
}

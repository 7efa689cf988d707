/*
 * Condition leaf that succeeds only while JobComponent holds a job, which FindJob sets and
 * RemoveJob clears.
 */
using game.ee.components;
using ni.ai.b3;
using ni.ee;

namespace game.ai.nodes
{
    public class IfJobSet : Node
    {
        public IfJobSet() : base("IfJobSet")
        {
        }

        public override NodeResult doJob(Entity entity, Blackboard blackboard, NodeResult childResult = NodeResult.Running)
        {
            JobComponent jobComponent = entity.getComponent<JobComponent>(JobComponent.index);
            if (jobComponent.myCommand != null)
            {
                return NodeResult.Success;
            }

            return NodeResult.Failure;
        }
    }
}

/*
 * Leaf that ends the current job by clearing the job reference and the IsWorkingNow flag. It then
 * starts the enjoy state, whose two-second window Enjoy checks.
 */
using game.ee.components;
using ni.ai.b3;
using ni.ee;

namespace game.ai.nodes
{
    public class RemoveJob : Node
    {
        public RemoveJob() : base("RemoveJob")
        {
        }

        public override NodeResult doJob(Entity entity, Blackboard blackboard, NodeResult childResult = NodeResult.Running)
        {
            JobComponent jobComponent = entity.getComponent<JobComponent>(JobComponent.index);
            jobComponent.myCommand = null;
            blackboard.setBoolVar("IsWorkingNow", false);
            game.ee.components.EnjoyComponent enjoyComponent = entity.getComponent<game.ee.components.EnjoyComponent>(game.ee.components.EnjoyComponent.index);
            enjoyComponent.setEnjoy(true);
            return NodeResult.Success;
        }
    }
}

/*
 * Condition leaf that succeeds when the entity's role string exactly equals the role given at
 * construction, such as "game.Security". The comparison is case-sensitive.
 */
using game.ee.components;
using ni.ai.b3;
using ni.ee;

namespace game.ai.nodes
{
    public class IsPersonRole : Node
    {
        private string myRole;
        
        public IsPersonRole(string role) : base("IsPersonRole")
        {
            myRole = role;
        }

        public override NodeResult doJob(Entity entity, Blackboard blackboard, NodeResult childResult = NodeResult.Running)
        {
            RoleComponent component = entity.getComponent<RoleComponent>(RoleComponent.index);
            if (this.myRole == component.myRole)
            {
                return NodeResult.Success;
            }

            return NodeResult.Failure;
        }
    }
}

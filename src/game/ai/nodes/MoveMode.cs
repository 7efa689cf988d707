/*
 * Leaf that switches the path follower between walking and running and copies the matching speed
 * into mySpeed. By default, walking speed is one twelfth of running speed.
 */
using game.ee;
using ni.ai.b3;
using ni.ee;

namespace game.ai.nodes
{
    public class MoveMode : Node
    {
        private bool myIsWalk;

        public MoveMode(bool isWalk) : base("MoveMode")
        {
            myIsWalk = isWalk;
        }

        public override NodeResult doJob(Entity entity, Blackboard blackboard, NodeResult childResult = NodeResult.Running)
        {
            PathFollowerComponent pathFollowerComponent = entity.getComponent<PathFollowerComponent>(PathFollowerComponent.index);

            // mySpeed is copied from the stored speeds on every run, so a change to myWalkSpeed or
            // myRunSpeed takes effect at the next MoveMode call.
            pathFollowerComponent.myWalkMoving = myIsWalk;
            if (pathFollowerComponent.myWalkMoving)
            {
                pathFollowerComponent.mySpeed = pathFollowerComponent.myWalkSpeed;
            }
            else
            {
                pathFollowerComponent.mySpeed = pathFollowerComponent.myRunSpeed;
            }
            
            return NodeResult.Success;
        }
    }
}

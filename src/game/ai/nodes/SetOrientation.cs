/*
 * Leaf that writes a fixed orientation number into mySetOrientation as a request and leaves
 * myRealOrientation unchanged. SetTarget, by contrast, sets the real orientation directly.
 */
using ni.ai.b3;
using ni.ee;
using ni.ee.components;

namespace game.ai.nodes
{
    public class SetOrientation : Node
    {
        private int myOrientation;

        public SetOrientation(int orientation) : base("SetOrientation")
        {
            myOrientation = orientation;
        }

        public override NodeResult doJob(Entity entity, Blackboard blackboard, NodeResult childResult = NodeResult.Running)
        {
            OrientationComponent orientationComponent = entity.getComponent<OrientationComponent>(OrientationComponent.index);
            orientationComponent.mySetOrientation = myOrientation;
            return NodeResult.Success;
        }
    }
}

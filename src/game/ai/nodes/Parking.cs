/*
 * Leaf that parks a worker: it marks the face component parked, hides the face and the person, and
 * calls onBaseReturn. FindJob and FindWanderPath later unpark the worker.
 */
using game.ee.components;
using ni.ai.b3;
using ni.ee;

namespace game.ai.nodes
{
    public class Parking : Node
    {
        public Parking() : base("Parking")
        {
        }
        public override NodeResult doJob(Entity entity, Blackboard blackboard, NodeResult childResult = NodeResult.Running)
        {
            FaceComponent faceComponent = entity.getComponent<FaceComponent>(FaceComponent.index);
                
            faceComponent.myIsParked = true;
            faceComponent.myFace.setActive(false);
            faceComponent.myPerson.setActive(false);
            faceComponent.myPerson.onBaseReturn();

            return NodeResult.Success;
        }
    }
}

/*
 * Behaviour-tree leaf that starts work for a worker whose job FindJob has already set. It turns on
 * the IsWorkingNow blackboard flag and aims the entity at the job's house. It then picks the tool
 * and requests the "work" animation before telling the job that the worker has arrived.
 */
using game.ee.components;
using ni;
using ni.ai.b3;
using ni.ee;
using ni.ee.components;
using ni.utils.math;
using UnityEngine;

namespace game.ai.nodes
{
    public class BeginJob : Node
    {
        public BeginJob() : base("BeginJob")
        {
        }

        public override NodeResult doJob(Entity entity, Blackboard blackboard, NodeResult childResult = NodeResult.Running)
        {
            JobComponent jobComponent = entity.getComponent<JobComponent>(JobComponent.index);
            // RemoveJob sets this flag back to false when the job ends.
            blackboard.setBoolVar("IsWorkingNow", true);
            Vector3 housePosition;
            // Any exception while reading the house position is reported to the error manager and
            // makes the node fail. A NullReferenceException when no command or house is set is one
            // such case.
            try
            {
                housePosition = jobComponent.myCommand.myHouse.transform.position;
            }
            catch (System.Exception exception)
            {
                Core.errorManager.registerException(exception);
                return NodeResult.Failure;
            }

            if (jobComponent.myCommand == null)
            {
                Debug.LogError("BeginJob: job == null");
            }

            if (jobComponent.myCommand.myHouse == null)
            {
                Debug.LogError("BeginJob: personBlackboard.getJob().myHouse == null");
            }
                
            
            ni.ee.components.TargetComponent targetComponent = entity.getComponent<ni.ee.components.TargetComponent>(ni.ee.components.TargetComponent.index);
            targetComponent.myTarget = housePosition;
            

            
            game.ee.components.AnimationComponent animationComponent = entity.getComponent<game.ee.components.AnimationComponent>(game.ee.components.AnimationComponent.index);
            // The string form of the job type is compared with a full type name. Only fresco jobs
            // get the "Color" tool; every other job gets the "Hammer".
            if (jobComponent.myCommand.myJobType.ToString() == "game.features.FrescoBuildingFeature")
            {
                animationComponent.myTool = "Color";
            }
            else
            {
                animationComponent.myTool = "Hammer";
            }

            animationComponent.mySetAnimation = "work";

            jobComponent.myCommand.workerArrived();
            return NodeResult.Success;
        }
    }
}

using ni.ee;

namespace ni.ai.b3.nodes
{
	/// <summary>
	/// Does nothing and never ends: an actor on this tree stays as it is.
	/// </summary>
	public class IdleNode : Node
	{
		public IdleNode() : base("Idle")
		{
		}

		public override NodeResult doJob(Entity entity, Blackboard blackboard, NodeResult childResult = NodeResult.Running)
		{
			return NodeResult.Running;
		}
	}
}

/*
 * A behaviour-tree leaf that does nothing and succeeds on every tick of its tree.
 */
using ni.ee;

namespace ni.ai.b3.nodes
{
	public class AlwaysSuccess : Node
	{
		public AlwaysSuccess() : base("AlwaysSuccess")
		{
		}

		public override NodeResult doJob(Entity entity, Blackboard blackboard, NodeResult childResult = NodeResult.Running)
		{
			return NodeResult.Success;
		}
	}
}

using ni.ee;

namespace ni.ai.b3.nodes
{
	/// <summary>
	/// Condition: succeeds while the blackboard variable of that name is true.
	/// </summary>
	public class IfBoolVar : Node
	{
		private string myVarName;

		public IfBoolVar(string name) : base("IfBoolVar")
		{
			myVarName = name;
		}

		public override NodeResult doJob(Entity entity, Blackboard blackboard, NodeResult childResult = NodeResult.Running)
		{
			if (blackboard.getBoolVar(myVarName))
			{
				return NodeResult.Success;
			}
			return NodeResult.Failure;
		}
	}
}

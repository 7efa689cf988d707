using ni.ee;

namespace ni.ai.b3.nodes
{
	/// <summary>
	/// Runs its children in order until one does not succeed, and returns that child's result;
	/// succeeds when all of them succeed.
	/// </summary>
	public class Sequence : Node
	{
		private Node[] myChildren;

		public Sequence(string name, params Node[] children) : base(name)
		{
			myChildren = children;
		}

		public override NodeResult doJob(Entity entity, Blackboard blackboard, NodeResult childResult = NodeResult.Running)
		{
			for (int i = 0; i < myChildren.Length; i++)
			{
				NodeResult result = myChildren[i].tick(entity, blackboard);
				if (result != NodeResult.Success)
				{
					return result;
				}
			}
			return NodeResult.Success;
		}
	}
}

using ni.ee;

namespace ni.ai.b3.nodes
{
	/// <summary>
	/// Runs its children in order until one does not fail, and returns that child's result; fails
	/// when all of them fail.
	/// </summary>
	public class Selector : Node
	{
		private Node[] myChildren;

		public Selector(string name, params Node[] children) : base(name)
		{
			myChildren = children;
		}

		public override NodeResult doJob(Entity entity, Blackboard blackboard, NodeResult childResult = NodeResult.Running)
		{
			for (int i = 0; i < myChildren.Length; i++)
			{
				NodeResult result = myChildren[i].tick(entity, blackboard);
				if (result != NodeResult.Failure)
				{
					return result;
				}
			}
			return NodeResult.Failure;
		}
	}
}

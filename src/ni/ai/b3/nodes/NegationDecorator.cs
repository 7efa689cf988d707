using ni.ee;

namespace ni.ai.b3.nodes
{
	/// <summary>
	/// Turns the success of its child into failure and the failure into success; running stays
	/// running.
	/// </summary>
	public class NegationDecorator : Node
	{
		private Node myChild;

		public NegationDecorator(Node child) : base("Negation")
		{
			myChild = child;
		}

		public override NodeResult tick(Entity entity, Blackboard blackboard)
		{
			return doJob(entity, blackboard, myChild.tick(entity, blackboard));
		}

		public override NodeResult doJob(Entity entity, Blackboard blackboard, NodeResult childResult = NodeResult.Running)
		{
			switch (childResult)
			{
				case NodeResult.Success:
					return NodeResult.Failure;
				case NodeResult.Failure:
					return NodeResult.Success;
				default:
					return NodeResult.Running;
			}
		}
	}
}

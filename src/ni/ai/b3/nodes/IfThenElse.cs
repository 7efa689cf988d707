using ni.ee;

namespace ni.ai.b3.nodes
{
	/// <summary>
	/// Runs the condition, then the first branch when it succeeds, the second when it fails and the
	/// last while it is still running; the result is that of the branch run.
	/// </summary>
	public class IfThenElse : Node
	{
		private Node myCondition;
		private Node myThen;
		private Node myOtherwise;
		private Node myWhileRunning;

		public IfThenElse(Node condition, Node then, Node otherwise, Node whileRunning) : base("IfThenElse")
		{
			myCondition = condition;
			myThen = then;
			myOtherwise = otherwise;
			myWhileRunning = whileRunning;
		}

		public override NodeResult tick(Entity entity, Blackboard blackboard)
		{
			return doJob(entity, blackboard, myCondition.tick(entity, blackboard));
		}

		public override NodeResult doJob(Entity entity, Blackboard blackboard, NodeResult childResult = NodeResult.Running)
		{
			switch (childResult)
			{
				case NodeResult.Success:
					return myThen.tick(entity, blackboard);
				case NodeResult.Failure:
					return myOtherwise.tick(entity, blackboard);
				default:
					return myWhileRunning.tick(entity, blackboard);
			}
		}
	}
}

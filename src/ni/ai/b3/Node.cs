using ni.ee;

namespace ni.ai.b3
{
	/// <summary>
	/// A node of a behaviour tree. A tree is built once and shared by every actor that runs it, so a
	/// node keeps nothing of one actor: that goes to the actor's blackboard.
	/// The whole tree runs from its root on every think of the blackboard.
	/// </summary>
	public abstract class Node
	{
		public Node(string name)
		{
		}

		/// <summary>
		/// Runs the node once. A node with a child runs it here and gives its result to doJob.
		/// </summary>
		public virtual NodeResult tick(Entity entity, Blackboard blackboard)
		{
			return doJob(entity, blackboard);
		}

		public abstract NodeResult doJob(Entity entity, Blackboard blackboard, NodeResult childResult = NodeResult.Running);
	}
}

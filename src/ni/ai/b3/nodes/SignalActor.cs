using ni.ee;

namespace ni.ai.b3.nodes
{
	/// <summary>
	/// Sends the signal to the actor through the signal delegate of its blackboard.
	/// </summary>
	public class SignalActor : Node
	{
		private string mySignal;

		public SignalActor(string signal) : base("SignalActor")
		{
			mySignal = signal;
		}

		public override NodeResult doJob(Entity entity, Blackboard blackboard, NodeResult childResult = NodeResult.Running)
		{
			blackboard.signal(mySignal);
			return NodeResult.Success;
		}
	}
}

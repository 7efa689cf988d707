using ni.ee;

namespace ni.ai.b3.nodes
{
	/// <summary>
	/// Switches the actor to the tree of that name, from its next think.
	/// </summary>
	public class SetB3 : Node
	{
		private ILookupTable myTable;
		private string myTreeName;

		public SetB3(ILookupTable table, string treeName) : base("SetB3")
		{
			myTable = table;
			myTreeName = treeName;
		}

		public override NodeResult doJob(Entity entity, Blackboard blackboard, NodeResult childResult = NodeResult.Running)
		{
			blackboard.setRootTask(myTable.get(myTreeName));
			return NodeResult.Success;
		}
	}
}

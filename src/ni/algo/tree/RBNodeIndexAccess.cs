namespace ni.algo.tree
{
	/// <summary>
	/// The node type INodeFetcherIndexAccess receives. Nothing in the game builds a tree of these,
	/// so it adds nothing to RBNode.
	/// </summary>
	public class RBNodeIndexAccess : RBNode
	{
	}
}

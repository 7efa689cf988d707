/*
 * Callback contract that receives an RBNodeIndexAccess each time one is fetched.
 */
namespace ni.algo.tree
{
	public interface INodeFetcherIndexAccess
	{
		void NodeFetched(RBNodeIndexAccess node);
	}
}

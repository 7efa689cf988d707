/*
 * Callback contract that receives an RBNode each time one is fetched.
 */
namespace ni.algo.tree
{
	public interface INodeFetcher
	{
		void NodeFetched(RBNode node);
	}
}

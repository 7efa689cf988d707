/*
 * Path node contract that only reports whether the node is passable.
 */
namespace ni.algo.pathfinding
{
	public interface IPathNode
	{
		bool isPassable();
	}
}

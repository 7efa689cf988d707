namespace ni.algo.pathfinding
{
	public interface IPathNode
	{
		/// <summary>
		/// Pathfinding asks each node whether it can be passed and what stepping on it weighs.
		/// </summary>
		bool isPassable();
		float getWeight();
	}
}

namespace ni.algo.pathfinding
{
	/// <summary>
	/// A cell of the AStar search space: its grid position, the user's node, and the state of the
	/// current search.
	/// </summary>
	public class PathNode
	{
		public int X { get; set; }
		public int Y { get; set; }
		public IPathNode UserData { get; set; }

		// search state, valid only while mySearch matches the search in progress
		internal int mySearch;
		internal float myG;
		internal bool myClosed;
		internal PathNode myCameFrom;

		internal PathNode(int x, int y, IPathNode userData)
		{
			X = x;
			Y = y;
			UserData = userData;
		}
	}
}

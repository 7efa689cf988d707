using System;
using System.Collections.Generic;

namespace ni.algo.pathfinding
{
	/// <summary>
	/// A* over a grid of nodes, moving to any of the 8 neighbouring cells that are passable. The
	/// cost of a step comes from neighborDistance (straight-line distance unless overridden), and
	/// the estimate to the goal is the straight-line distance in cells.
	/// </summary>
	public class AStar<TNode> where TNode : IPathNode
	{
		private PathNode[,] myNodes;
		private int myWidth;
		private int myHeight;
		private int mySearch;
		private PriorityQueue<PathNode, float> myOpen = new PriorityQueue<PathNode, float>();

		public AStar(TNode[,] grid)
		{
			myWidth = grid.GetLength(0);
			myHeight = grid.GetLength(1);
			myNodes = new PathNode[myWidth, myHeight];
			for(int x = 0; x < myWidth; x++)
			{
				for(int y = 0; y < myHeight; y++)
				{
					myNodes[x, y] = new PathNode(x, y, grid[x, y]);
				}
			}
		}

		protected virtual float neighborDistance(PathNode startNode, PathNode endNode)
		{
			return distance(startNode, endNode);
		}

		/// <summary>
		/// start and end are cell indices, index = y * width + x. Returns the nodes from start to end,
		/// both included, or null when end cannot be reached. The start cell itself need not be
		/// passable.
		/// </summary>
		public List<TNode> search(int start, int end)
		{
			PathNode startNode = myNodes[start % myWidth, start / myWidth];
			PathNode endNode = myNodes[end % myWidth, end / myWidth];

			mySearch++;
			myOpen.Clear();

			startNode.mySearch = mySearch;
			startNode.myG = 0;
			startNode.myClosed = false;
			startNode.myCameFrom = null;
			myOpen.Enqueue(startNode, distance(startNode, endNode));

			while(myOpen.Count > 0)
			{
				PathNode current = myOpen.Dequeue();
				// a node is queued again each time its cost improves; the older entries are skipped
				if(current.myClosed)
					continue;

				if(current == endNode)
					return buildPath(endNode);

				current.myClosed = true;

				for(int x = current.X - 1; x <= current.X + 1; x++)
				{
					if(x < 0 || x >= myWidth)
						continue;

					for(int y = current.Y - 1; y <= current.Y + 1; y++)
					{
						if(y < 0 || y >= myHeight)
							continue;

						PathNode neighbor = myNodes[x, y];
						if(neighbor == current)
							continue;

						bool visited = neighbor.mySearch == mySearch;
						if(visited && neighbor.myClosed)
							continue;

						if(!neighbor.UserData.isPassable())
							continue;

						float g = current.myG + neighborDistance(current, neighbor);
						if(visited && g >= neighbor.myG)
							continue;

						neighbor.mySearch = mySearch;
						neighbor.myG = g;
						neighbor.myClosed = false;
						neighbor.myCameFrom = current;
						myOpen.Enqueue(neighbor, g + distance(neighbor, endNode));
					}
				}
			}

			myOpen.Clear();
			return null;
		}

		private List<TNode> buildPath(PathNode endNode)
		{
			List<TNode> path = new List<TNode>();
			for(PathNode node = endNode; node != null; node = node.myCameFrom)
			{
				path.Add(node.UserData);
			}
			path.Reverse();
			myOpen.Clear();
			return path;
		}

		private static float distance(PathNode a, PathNode b)
		{
			int dx = a.X - b.X;
			int dy = a.Y - b.Y;
			return (float)Math.Sqrt(dx * dx + dy * dy);
		}

		/// <summary>
		/// A cell of the search space: its grid position, the user's node, and the state of the
		/// current search.
		/// </summary>
		public class PathNode
		{
			public int X { get; set; }
			public int Y { get; set; }
			public TNode UserData { get; set; }

			// search state, valid only while mySearch matches the search in progress
			internal int mySearch;
			internal float myG;
			internal bool myClosed;
			internal PathNode myCameFrom;

			internal PathNode(int x, int y, TNode userData)
			{
				X = x;
				Y = y;
				UserData = userData;
			}
		}
	}
}

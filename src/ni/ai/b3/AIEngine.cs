using System.Collections.Generic;

namespace ni.ai.b3
{
	/// <summary>
	/// The behaviour trees by name. Each tree is added once and shared: every actor runs it with its
	/// own blackboard.
	/// </summary>
	public static class AIEngine
	{
		private static Dictionary<string, Node> myTrees = new Dictionary<string, Node>();

		/// <summary>
		/// Finds the trees by name for nodes that switch an actor to another tree, such as SetB3.
		/// </summary>
		public static ILookupTable myLookupTable = new TreesLookupTable();

		/// <summary>
		/// A tree added again under the same name replaces the old one.
		/// </summary>
		public static void addBTree(string name, Node root)
		{
			myTrees[name] = root;
		}

		public static Node getBTree(string name)
		{
			return myTrees[name];
		}

		private class TreesLookupTable : ILookupTable
		{
			public Node get(string key)
			{
				return getBTree(key);
			}
		}
	}
}

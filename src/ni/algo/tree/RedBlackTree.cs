/*
 * Keeps IComparable keys in a red-black tree so they can be walked in sorted order. RB_Insert and
 * both RB_Delete overloads change the links, then insertFixup or deleteFixup recolour and rotate
 * to restore balance. GetMinimumNode and GetNext walk the nodes in ascending order. Every missing
 * child, and the root's parent, is the one sentinel node myNull, which callers only ever see as
 * null.
 */
using System;

namespace ni.algo.tree
{
	/// <summary>
	/// Red-black tree of IComparable keys, walked in ascending order from GetMinimumNode through
	/// GetNext. A key that compares equal to keys already in the tree goes after them, so equal keys
	/// come out in insertion order. Nodes are relinked, never copied, so an RBNode keeps its key
	/// until it is deleted.
	/// </summary>
	public class RedBlackTree
	{
		/// <summary>
		/// Shared sentinel taken from RBNode.GetNull(). Both fixups read its colour. transplant and
		/// deletion also write its parent, so deleteFixup can start from it.
		/// </summary>
		private RBNode myNull;
		private RBNode myRoot;
		private int myCount;

		public RedBlackTree()
		{
			myNull = RBNode.GetNull();
			myRoot = myNull;
		}

		public int Count
		{
			get { return myCount; }
		}

		public void Clear()
		{
			// The old nodes keep their links; they just become unreachable from this tree.
			myRoot = myNull;
			myCount = 0;
		}

		public void RB_Insert(IComparable key)
		{
			RBNode node = new RBNode(key, myNull);
			RBNode parent = myNull;
			RBNode current = myRoot;
			bool toLeft = false;
			while(current != myNull)
			{
				parent = current;
				// A tie compares 0, not below 0, so it descends right. That puts equal keys after
				// the ones already stored.
				toLeft = key.CompareTo(current._key) < 0;
				current = toLeft ? current._left : current._right;
			}

			node._parent = parent;
			if(parent == myNull)
				myRoot = node;
			else if(toLeft)
				parent._left = node;
			else
				parent._right = node;

			// A red node leaves every black height unchanged. The only rule it can break is red
			// under red, which insertFixup repairs.
			node._color = RBColor.Red;
			insertFixup(node);
			myCount++;
		}

		/// <summary>
		/// Deletes the first node (in ascending order) whose key compares equal to key; does nothing
		/// when there is none.
		/// </summary>
		public void RB_Delete(IComparable key)
		{
			RBNode found = null;
			RBNode current = myRoot;
			while(current != myNull)
			{
				int cmp = key.CompareTo(current._key);
				if(cmp == 0)
					found = current;

				// On a match the search still goes left, so found ends as the leftmost equal node.
				// With 5 inserted three times, the first-inserted 5 is deleted.
				current = cmp > 0 ? current._right : current._left;
			}

			if(found != null)
				RB_Delete(found);
		}

		public void RB_Delete(RBNode node)
		{
			RBNode moved = node;
			// moved is the node whose place is actually vacated. Its colour decides whether
			// balance must be restored.
			byte movedColor = moved._color;
			RBNode fixNode;

			if(node._left == myNull)
			{
				fixNode = node._right;
				transplant(node, node._right);
			}
			else if(node._right == myNull)
			{
				fixNode = node._left;
				transplant(node, node._left);
			}
			else
			{
				// With two children the successor takes the node's place and colour. As a minimum
				// it has no left child, so its own removal is simple.
				moved = minimum(node._right);
				movedColor = moved._color;
				fixNode = moved._right;
				if(moved._parent == node)
				{
					// fixNode may be the sentinel here. Pointing it at moved lets deleteFixup
					// climb from the right place.
					fixNode._parent = moved;
				}
				else
				{
					transplant(moved, moved._right);
					moved._right = node._right;
					moved._right._parent = moved;
				}
				transplant(node, moved);
				moved._left = node._left;
				moved._left._parent = moved;
				moved._color = node._color;
			}

			// Removing a red node keeps every black height. A black one leaves fixNode one black
			// short, which deleteFixup repairs.
			if(movedColor == RBColor.Black)
				deleteFixup(fixNode);

			// The deleted node no longer points into the tree.
			node._parent = myNull;
			node._left = myNull;
			node._right = myNull;
			myCount--;
		}

		/// <summary>
		/// Null when the tree is empty.
		/// </summary>
		public RBNode GetMinimumNode()
		{
			if(myRoot == myNull)
				return null;

			return minimum(myRoot);
		}

		/// <summary>
		/// The node that follows node in ascending order, or null after the last one.
		/// </summary>
		public RBNode GetNext(RBNode node)
		{
			// The successor is the leftmost node of the right subtree. Without one, climb until
			// the step up comes from a left child.
			if(node._right != myNull)
				return minimum(node._right);

			RBNode parent = node._parent;
			while(parent != myNull && node == parent._right)
			{
				node = parent;
				parent = parent._parent;
			}
			return parent == myNull ? null : parent;
		}

		private RBNode minimum(RBNode node)
		{
			while(node._left != myNull)
				node = node._left;
			return node;
		}

		private void transplant(RBNode oldNode, RBNode newNode)
		{
			if(oldNode._parent == myNull)
				myRoot = newNode;
			else if(oldNode == oldNode._parent._left)
				oldNode._parent._left = newNode;
			else
				oldNode._parent._right = newNode;

			// Runs even when newNode is the sentinel, which deleteFixup relies on.
			newNode._parent = oldNode._parent;
		}

		private void rotateLeft(RBNode node)
		{
			// Requires node to have a real right child. rotateRight likewise needs a real left
			// child.
			RBNode child = node._right;
			node._right = child._left;
			if(child._left != myNull)
				child._left._parent = node;

			child._parent = node._parent;
			if(node._parent == myNull)
				myRoot = child;
			else if(node == node._parent._left)
				node._parent._left = child;
			else
				node._parent._right = child;

			child._left = node;
			node._parent = child;
		}

		private void rotateRight(RBNode node)
		{
			RBNode child = node._left;
			node._left = child._right;
			if(child._right != myNull)
				child._right._parent = node;

			child._parent = node._parent;
			if(node._parent == myNull)
				myRoot = child;
			else if(node == node._parent._right)
				node._parent._right = child;
			else
				node._parent._left = child;

			child._right = node;
			node._parent = child;
		}

		private void insertFixup(RBNode node)
		{
			while(node._parent._color == RBColor.Red)
			{
				RBNode parent = node._parent;
				RBNode grandParent = parent._parent;
				if(parent == grandParent._left)
				{
					RBNode uncle = grandParent._right;
					// A red uncle is fixed by recolouring alone, and the check moves up two
					// levels. A black uncle needs at most two rotations and ends the loop.
					if(uncle._color == RBColor.Red)
					{
						parent._color = RBColor.Black;
						uncle._color = RBColor.Black;
						grandParent._color = RBColor.Red;
						node = grandParent;
					}
					else
					{
						if(node == parent._right)
						{
							node = parent;
							rotateLeft(node);
						}
						node._parent._color = RBColor.Black;
						node._parent._parent._color = RBColor.Red;
						rotateRight(node._parent._parent);
					}
				}
				else
				{
					RBNode uncle = grandParent._left;
					if(uncle._color == RBColor.Red)
					{
						parent._color = RBColor.Black;
						uncle._color = RBColor.Black;
						grandParent._color = RBColor.Red;
						node = grandParent;
					}
					else
					{
						if(node == parent._left)
						{
							node = parent;
							rotateRight(node);
						}
						node._parent._color = RBColor.Black;
						node._parent._parent._color = RBColor.Red;
						rotateLeft(node._parent._parent);
					}
				}
			}
			myRoot._color = RBColor.Black;
		}

		private void deleteFixup(RBNode node)
		{
			while(node != myRoot && node._color == RBColor.Black)
			{
				if(node == node._parent._left)
				{
					RBNode sibling = node._parent._right;
					if(sibling._color == RBColor.Red)
					{
						sibling._color = RBColor.Black;
						node._parent._color = RBColor.Red;
						rotateLeft(node._parent);
						sibling = node._parent._right;
					}
					// Turning the sibling red balances both sides, so the missing black moves up
					// to the parent.
					if(sibling._left._color == RBColor.Black && sibling._right._color == RBColor.Black)
					{
						sibling._color = RBColor.Red;
						node = node._parent;
					}
					else
					{
						if(sibling._right._color == RBColor.Black)
						{
							sibling._left._color = RBColor.Black;
							sibling._color = RBColor.Red;
							rotateRight(sibling);
							sibling = node._parent._right;
						}
						// The last rotation absorbs the extra black. Setting node to myRoot ends
						// the loop.
						sibling._color = node._parent._color;
						node._parent._color = RBColor.Black;
						sibling._right._color = RBColor.Black;
						rotateLeft(node._parent);
						node = myRoot;
					}
				}
				else
				{
					RBNode sibling = node._parent._left;
					if(sibling._color == RBColor.Red)
					{
						sibling._color = RBColor.Black;
						node._parent._color = RBColor.Red;
						rotateRight(node._parent);
						sibling = node._parent._left;
					}
					if(sibling._right._color == RBColor.Black && sibling._left._color == RBColor.Black)
					{
						sibling._color = RBColor.Red;
						node = node._parent;
					}
					else
					{
						if(sibling._left._color == RBColor.Black)
						{
							sibling._right._color = RBColor.Black;
							sibling._color = RBColor.Red;
							rotateLeft(sibling);
							sibling = node._parent._left;
						}
						sibling._color = node._parent._color;
						node._parent._color = RBColor.Black;
						sibling._left._color = RBColor.Black;
						rotateRight(node._parent);
						node = myRoot;
					}
				}
			}
			node._color = RBColor.Black;
		}
	}
}

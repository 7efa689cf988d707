/*
 * Tests RedBlackTree with keys that compare by time and, on equal times, by a creation id that
 * grows with each key. A seeded random run of inserts and deletes is checked against a plain list
 * after every step. Draining by the minimum must give time-then-id order. Keys whose CompareTo
 * returns 0 for different objects must keep insertion order. Trees are read through GetMinimumNode
 * and GetNext, and keys are identified by id or order rather than by CompareTo.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ni.algo.tree;
using Xunit;

namespace Program.Tests
{
	/// <summary>
	/// The tree as JobProcessor uses it: keys ordered like FunctionJob (execution time, then
	/// creation id), walked from GetMinimumNode with GetNext, due nodes taken off the front.
	/// </summary>
	public class RedBlackTreeTests
	{
		private class TimedKey : IComparable
		{
			/// <summary>
			/// The counter is shared by every TimedKey in the test run, so ids only grow and no two
			/// keys share one.
			/// </summary>
			private static int lastId;
			public readonly int id = lastId++;
			public readonly float time;

			public TimedKey(float time)
			{
				this.time = time;
			}

			public int CompareTo(object obj)
			{
				// The same object is equal at once. Otherwise the cast requires obj to be a
				// TimedKey.
				if(this == obj)
					return 0;
				TimedKey other = (TimedKey)obj;
				if(time != other.time)
					return time < other.time ? -1 : 1;
				// Equal times fall back to id, so distinct keys never compare 0. For example, two
				// keys at 1.0 with ids 4 and 9 put 4 first.
				return id.CompareTo(other.id);
			}
		}

		/// <summary>
		/// Compares by value only, so distinct keys can be equal.
		/// </summary>
		private class ValueKey : IComparable
		{
			public int value;
			public int order;

			public int CompareTo(object obj)
			{
				// Keys with the same value compare 0, whatever their order.
				return value.CompareTo(((ValueKey)obj).value);
			}
		}

		// keys are compared by id, as xunit would take keys that CompareTo 0 for equal ones
		private static List<int> walk(RedBlackTree tree)
		{
			List<int> ids = new List<int>();
			for(RBNode node = tree.GetMinimumNode(); node != null; node = tree.GetNext(node))
				ids.Add(idOf(node.Key));
			return ids;
		}

		private static int idOf(object key)
		{
			// The key's type decides which number identifies it.
			return key is TimedKey ? ((TimedKey)key).id : ((ValueKey)key).order;
		}

		private static List<int> sorted(IEnumerable<TimedKey> keys)
		{
			// This is the expected order for TimedKeys: by time, then by id.
			return keys.OrderBy(k => k.time).ThenBy(k => k.id).Select(k => k.id).ToList();
		}

		[Fact]
		public void keepsKeysInOrderThroughInsertsAndDeletes()
		{
			Random random = new Random(7);
			RedBlackTree tree = new RedBlackTree();
			List<TimedKey> expected = new List<TimedKey>();

			for(int step = 0; step < 2000; step++)
			{
				// Values 0 to 5 insert, and an empty tree always inserts. 6 and 7 delete a random
				// key, 8 deletes the minimum node, and 9 deletes a key that is not in the tree.
				int op = random.Next(10);
				if(op < 6 || expected.Count == 0)
				{
					// few distinct times, so many jobs share one
					TimedKey key = new TimedKey(random.Next(10) * 0.5f);
					tree.RB_Insert(key);
					expected.Add(key);
				}
				else if(op < 8)
				{
					TimedKey key = expected[random.Next(expected.Count)];
					tree.RB_Delete(key);
					expected.Remove(key);
				}
				else if(op < 9)
				{
					RBNode first = tree.GetMinimumNode();
					expected.Remove((TimedKey)first.Key);
					// This branch passes the node itself, not its key.
					tree.RB_Delete(first);
				}
				else
				{
					// cancelling a job that is not queued changes nothing
					tree.RB_Delete(new TimedKey(2.5f));
				}

				// The count must match after every step, not only at the end.
				Assert.Equal(expected.Count, tree.Count);
			}

			Assert.Equal(sorted(expected), walk(tree));
		}

		[Fact]
		public void takingTheMinimumDrainsJobsByTimeThenQueueOrder()
		{
			RedBlackTree tree = new RedBlackTree();
			List<TimedKey> keys = new List<TimedKey>();
			// Eight keys at four times. For example, the three keys at 1 come out in creation
			// order.
			float[] times = { 3f, 1f, 2f, 1f, 3f, 1f, 0.5f, 2f };
			foreach(float time in times)
			{
				TimedKey key = new TimedKey(time);
				keys.Add(key);
				tree.RB_Insert(key);
			}

			List<int> drained = new List<int>();
			for(RBNode node = tree.GetMinimumNode(); node != null; node = tree.GetMinimumNode())
			{
				drained.Add(idOf(node.Key));
				tree.RB_Delete(node);
			}

			Assert.Equal(sorted(keys), drained);
			Assert.Equal(0, tree.Count);
			Assert.Null(tree.GetMinimumNode());

			tree.RB_Insert(new TimedKey(1f));
			// Clear must also empty the tree.
			tree.Clear();
			Assert.Equal(0, tree.Count);
			Assert.Null(tree.GetMinimumNode());
		}

		[Fact]
		public void equalKeysStayInInsertionOrderAndDeleteTakesTheFirst()
		{
			Random random = new Random(3);
			RedBlackTree tree = new RedBlackTree();
			List<ValueKey> keys = new List<ValueKey>();
			for(int i = 0; i < 200; i++)
			{
				ValueKey key = new ValueKey { value = random.Next(4), order = i };
				keys.Add(key);
				tree.RB_Insert(key);
			}
			List<ValueKey> expected = keys.OrderBy(k => k.value).ThenBy(k => k.order).ToList();
			Assert.Equal(expected.Select(k => k.order), walk(tree));

			// A fresh key with value 2 compares equal to every stored key with value 2. The first
			// of them in tree order is the one removed.
			tree.RB_Delete(new ValueKey { value = 2 });
			expected.Remove(expected.First(k => k.value == 2));
			Assert.Equal(expected.Select(k => k.order), walk(tree));
		}
	}
}

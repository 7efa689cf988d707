using System;
using System.Collections.Generic;
using ni.utils.bits;

namespace ni.ee {
	/// <summary>
	/// A set of component types: an entity belongs to the group when it has all of them.
	/// Made through the builder, as Group.all(typeof(A), typeof(B)).get(); the same set of types
	/// always gives the same group, so systems that ask for equal sets share one list of entities.
	/// </summary>
	public class Group {
		private static Dictionary<string, Group> myGroups = new Dictionary<string, Group>();
		private static int myNextIndex = 0;
		
		private int myIndex;
		private int[] myAll;
		
		private Group(int[] all) {
			myIndex = myNextIndex++;
			myAll = all;
		}
		
		/// <summary>
		/// The bit of this group in the group bits of its entities.
		/// </summary>
		public int getIndex() {
			return myIndex;
		}
		
		public bool matches(Entity entity) {
			Bits componentBits = entity.getComponentBits();
			for (int i = 0; i < myAll.Length; i++) {
				if (!componentBits.get(myAll[i])) {
					return false;
				}
			}
			return true;
		}
		
		public static Builder all(params Type[] componentTypes) {
			return new Builder(componentTypes);
		}
		
		public class Builder {
			private int[] myAll;
			
			internal Builder(Type[] componentTypes) {
				SortedSet<int> indexes = new SortedSet<int>();
				foreach (Type type in componentTypes) {
					indexes.Add(ComponentType.getIndexFor(type));
				}
				myAll = new int[indexes.Count];
				indexes.CopyTo(myAll);
			}
			
			public Group get() {
				string key = string.Join(",", myAll);
				Group group;
				if (!myGroups.TryGetValue(key, out group)) {
					group = new Group(myAll);
					myGroups.Add(key, group);
				}
				return group;
			}
		}
	}
}

using System;
using System.Collections.Generic;

namespace ni.ee {
	/// <summary>
	/// Gives every component class one index, the first class asked for getting 0. The index is the
	/// slot of the component in an entity and its bit in the entity's component bits.
	/// </summary>
	public class ComponentType {
		private static Dictionary<Type, ComponentType> myTypes = new Dictionary<Type, ComponentType>();
		private static int myNextIndex = 0;
		
		private int myIndex;
		
		private ComponentType() {
			myIndex = myNextIndex++;
		}
		
		public int getIndex() {
			return myIndex;
		}
		
		public static ComponentType getFor(Type componentType) {
			ComponentType type;
			if (!myTypes.TryGetValue(componentType, out type)) {
				type = new ComponentType();
				myTypes.Add(componentType, type);
			}
			return type;
		}
		
		public static int getIndexFor(Type componentType) {
			return getFor(componentType).getIndex();
		}
	}
}

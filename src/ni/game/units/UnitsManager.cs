/*
 * Per-type entity pools. Each type index has a stack of free entities and a factory used when that
 * stack is empty. myAllocated maps every handed-out entity to its type, so deallocEntity can push
 * it back onto the right stack. addEntity pre-seeds a pool without going through allocation.
 */
using System.Collections.Generic;

using ni.algo.collection;
using ni.ee;

using UnityEngine;

namespace ni.game.units
{
	public static class UnitsManager
	{
		public delegate Entity EntityFabric();

	
		private static int entityTypeIndex = 0;
		private static Dictionary<Entity, int> myAllocated = new Dictionary<Entity, int>();
		private static AutoArray<Stack<Entity>> myUnits = new AutoArray<Stack<Entity>>(8);
		private static AutoArray<EntityFabric> myEntityFabrics = new AutoArray<EntityFabric>(8);

		
		public static int _system_registerEntityTypeIndex(EntityFabric entityFabric)
		{
			// Indices are handed out sequentially from 0, one per call.
			int result = UnitsManager.entityTypeIndex++;
			myEntityFabrics[result] = entityFabric;
			return result;
		}

		public static void addEntityFabric(int typeIndex, EntityFabric entityFabric)
		{
			myEntityFabrics[typeIndex] = entityFabric;
		}

		public static void addEntity(int typeIndex, Entity entity)
		{
			Stack<Entity> stack = myUnits[typeIndex];
			if (stack == null)
			{
				stack = new Stack<Entity>();
				myUnits[typeIndex] = stack;
			}
			stack.Push(entity);
		}

		public static Entity allocEntity(int typeIndex)
		{
			Entity result;
			Stack<Entity> stack = myUnits[typeIndex];
			// An empty pool is replaced with a fresh stack, and a new entity comes from the type's
			// factory.
			if (stack == null || stack.Count == 0)
			{
				stack = new Stack<Entity>();
				myUnits[typeIndex] = stack;
				EntityFabric entityFabric = myEntityFabrics[typeIndex];

				result = entityFabric();
			}
			else
			{
				result = stack.Pop();
			}
			// Dictionary.Add throws if this entity is already marked as allocated.
			myAllocated.Add(result, typeIndex);
			return result;
		}

		public static void deallocEntity(Entity entity)
		{
			// Throws KeyNotFoundException for an entity that is not currently allocated.
			int index = myAllocated[entity];
			myAllocated.Remove(entity);
			myUnits[index].Push(entity);
		}
	}
}

using System;
using System.Collections.Generic;
using ni.game.based;

namespace ni.algo.cache
{
	/// <summary>
	/// Pools of game units, one per registered BaseObject type. Units are made with
	/// BaseObject.createObject (each loads its own prefab in onCreated) and wait hidden in Core's
	/// parking place; alloc resets a unit before handing it out, and the caller places and shows it.
	/// A disposed unit is parked again, so it outlives the level it walked in.
	/// </summary>
	public class BaseObjectsPool
	{
		private class UnitsPool : ObjectsPool, ICreator, IAllocator
		{
			private Type myType;

			public UnitsPool(Type type, int initialSize)
			{
				myType = type;
				_init(type.Name, initialSize, this, this, new UnitDisposer());
			}

			public object create(string allocator)
			{
				return create();
			}

			public object create()
			{
				BaseObject unit = BaseObject.createObject<BaseObject>(myType);
				unit.setActive(false);
				Core.park(unit.transform);
				return unit;
			}

			public string getAllocatorName()
			{
				return myType.Name;
			}

			public void allocate(object element)
			{
				((BaseObject)element).reset();
			}
		}

		private class UnitDisposer : IDisposer
		{
			public void dispose(object obj)
			{
				BaseObject unit = (BaseObject)obj;
				unit.setActive(false);
				Core.park(unit.transform);
			}
		}

		private Dictionary<Type, UnitsPool> myPools = new Dictionary<Type, UnitsPool>();
		private List<BaseObject> myAllocatedUnits = new List<BaseObject>();

		/// <summary>
		/// Makes the pool of T with count units ready; alloc of T needs it.
		/// </summary>
		public void registerLandingBaseObject<T>(int count) where T : BaseObject
		{
			myPools.Add(typeof(T), new UnitsPool(typeof(T), count));
		}

		public T alloc<T>() where T : BaseObject
		{
			T unit = (T)myPools[typeof(T)].alloc();
			myAllocatedUnits.Add(unit);
			return unit;
		}

		public void dispose(object obj)
		{
			BaseObject unit = (BaseObject)obj;
			myAllocatedUnits.Remove(unit);
			myPools[unit.GetType()].dispose(unit);
		}

		/// <summary>
		/// Disposes every unit handed out and not yet disposed, as when a level unloads.
		/// </summary>
		public void returnAllocatedUnits()
		{
			for(int i = 0; i < myAllocatedUnits.Count; i++)
			{
				BaseObject unit = myAllocatedUnits[i];
				myPools[unit.GetType()].dispose(unit);
			}
			myAllocatedUnits.Clear();
		}
	}
}

using System.Collections.Generic;

namespace ni.algo.cache
{
	/// <summary>
	/// Keeps disposed objects for reuse. _init fills the pool with initialSize objects that the
	/// creator makes for allocatorName; alloc hands out a kept object, or a new one when none is
	/// left, and passes it to the allocator; dispose passes the object to the disposer and keeps it.
	/// </summary>
	public abstract class ObjectsPool
	{
		private string myAllocatorName;
		private ICreator myCreator;
		private IAllocator myAllocator;
		private IDisposer myDisposer;
		private Stack<object> myFreeObjects = new Stack<object>();

		protected void _init(string allocatorName, int initialSize, ICreator creator, IAllocator allocator = null, IDisposer disposer = null)
		{
			myAllocatorName = allocatorName;
			myCreator = creator;
			myAllocator = allocator;
			myDisposer = disposer;

			for(int i = 0; i < initialSize; i++)
				myFreeObjects.Push(myCreator.create(myAllocatorName));
		}

		public object alloc()
		{
			object obj = myFreeObjects.Count > 0 ? myFreeObjects.Pop() : myCreator.create(myAllocatorName);
			if(myAllocator != null)
				myAllocator.allocate(obj);
			return obj;
		}

		public void dispose(object obj)
		{
			if(myDisposer != null)
				myDisposer.dispose(obj);
			myFreeObjects.Push(obj);
		}
	}
}

/*
 * Contract with a single allocate call that takes an object element.
 */
namespace ni.algo.cache
{
	public interface IAllocator
	{
		void allocate(object element);
	}
}

/*
 * Contract that creates objects, optionally for a named allocator, and reports an allocator name.
 */
namespace ni.algo.cache
{
	public interface ICreator
	{
		object create();
		object create(string allocator);
		string getAllocatorName();
	}
}

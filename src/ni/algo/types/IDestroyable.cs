/*
 * Contract that reports whether an object is alive and can destroy it.
 */
namespace ni.algo.types
{
	public interface IDestroyable
	{
		bool isAlive();
		void destroy();
	}
}

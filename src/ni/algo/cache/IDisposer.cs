/*
 * Contract with a single dispose call that takes an object.
 */
namespace ni.algo.cache
{
	public interface IDisposer
	{
		void dispose(object obj);
	}
}

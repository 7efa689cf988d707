/*
 * Contract for objects that expose a readable and writable integer index.
 */
namespace ni.algo.types
{
	public interface IIndexed
	{
		int index { get; set; }
	}
}

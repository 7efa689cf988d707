/*
 * Contract that returns a behaviour-tree Node for a string key.
 */
namespace ni.ai.b3
{
	public interface ILookupTable
	{
		Node get(string key);
	}
}

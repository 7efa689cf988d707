/*
 * Lists the kinds of JSON node, with explicit values one through seven.
 */
namespace ni.utils.json
{
	public enum JSONNodeType
	{
		Array = 1,
		Object = 2,
		String = 3,
		Number = 4,
		NullValue = 5,
		Boolean = 6,
		None = 7,
	}
}

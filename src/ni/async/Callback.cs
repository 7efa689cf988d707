/*
 * Delegate type returning nothing, with one optional object argument that defaults to null.
 */
namespace ni.async
{
	public delegate void Callback(object value = null);
}

/*
 * Delegate type that receives the elapsed time as a float.
 */
namespace ni.async
{
	public delegate void FrameListener(float elapsed);
}

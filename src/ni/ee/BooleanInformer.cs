/*
 * Contract that yields one boolean value on request.
 */
namespace ni.ee
{
	public interface BooleanInformer
	{
		bool value();
	}
}

/*
 * Listener contract notified when an EntitySystem is added or removed.
 */
namespace ni.ee
{
	public interface SystemListener
	{
		void systemAdded(EntitySystem system);
		void systemRemoved(EntitySystem system);
	}
}

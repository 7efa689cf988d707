/*
 * Listener contract notified when an Entity is added or removed.
 */
namespace ni.ee
{
	public interface EntityListener
	{
		void entityAdded(Entity entity);
		void entityRemoved(Entity entity);
	}
}

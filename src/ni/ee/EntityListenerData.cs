/*
 * Pairs an entity listener with an integer priority as plain public fields.
 */
using ni.exceptions;
using ni.algo.collection;

namespace ni.ee
{
	class EntityListenerData
	{
		public EntityListener listener;
		public int priority;		
	}
}

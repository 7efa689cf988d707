/*
 * Wraps one WorkersJobEvent in an event object for dispatch.
 */
using events;
using ni.events;

namespace game {
	public class LaborCompleted : AbstractEvent
	{
		public WorkersJobEvent myJob;

		public LaborCompleted( WorkersJobEvent job )
		{
			myJob = job;
		}
	}
}

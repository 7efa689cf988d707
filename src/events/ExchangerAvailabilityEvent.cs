/*
 * Event pairing a ResourceExchanger with a flag that says whether it is accessible, both set by
 * the constructor.
 */
using game;

namespace events
{
	public class ExchangerAvailabilityEvent : ni.events.AbstractEvent
	{
		public bool IsAccessible;
		public ResourceExchanger myExchanger;
		
		public ExchangerAvailabilityEvent(ResourceExchanger exchanger, bool isAccessible)
		{
			myExchanger = exchanger;
			IsAccessible = isAccessible;
		}
	}
}

/*
 * Event holding a ResourceExchanger, passed in by the constructor, when a delivery reaches it.
 */
using game;

namespace events
{
	public class ExchangerResourceDeliveredEvent : ni.events.AbstractEvent
	{
		public ResourceExchanger myExchanger;
		
		public ExchangerResourceDeliveredEvent(ResourceExchanger exchanger)
		{
			myExchanger = exchanger;
		}
	}
}

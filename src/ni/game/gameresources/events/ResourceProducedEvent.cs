/*
 * Event payloads for named resources: one carries a float amount produced, with an optional
 * producer that defaults to null, and the other carries an IComparable amount to set. Each
 * constructor overwrites the "gold" field default.
 */
using System;
using ni.events;
using ni.game.based;

namespace ni.game.gameresources.events
{
	public class ResourceProducedEvent : AbstractEvent
	{

		public BaseObject RESOURCE_PRODUCER;
		public string RESOURCE_NAME = "gold";
		public float AMOUNT;
		
		public ResourceProducedEvent(string resourceName, float amount, BaseObject producer = null)
		{
			RESOURCE_NAME = resourceName;
			RESOURCE_PRODUCER = producer;
			AMOUNT = amount;
		}
	}
	
	public class ResourceSetEvent : AbstractEvent
	{

		public string RESOURCE_NAME = "gold";
		public IComparable AMOUNT = 0;
		
		public ResourceSetEvent(string resourceName, IComparable amount)
		{
			RESOURCE_NAME = resourceName;
			AMOUNT = amount;
		}
	}
}

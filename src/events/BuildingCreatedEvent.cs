/*
 * Event holding the BuildingObject that was created, passed in by the constructor.
 */
using game;

namespace events
{
	public class BuildingCreatedEvent : ni.events.AbstractEvent
	{
		public BuildingObject myBuilding;
		
		public BuildingCreatedEvent(BuildingObject buildingObject)
		{
			myBuilding = buildingObject;
		}
	}
}

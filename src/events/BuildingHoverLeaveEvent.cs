/*
 * Event holding the BuildingObject the pointer left, passed in by the constructor.
 */
using game;

namespace events
{
	public class BuildingHoverLeaveEvent : ni.events.AbstractEvent
	{
		public BuildingObject myBuilding;
		
		public BuildingHoverLeaveEvent(BuildingObject buildingObject)
		{
			myBuilding = buildingObject;
		}
	}
}

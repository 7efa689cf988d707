/*
 * Event holding the BuildingObject the pointer entered, passed in by the constructor.
 */
using game;

namespace events
{
	public class BuildingHoverEnterEvent : ni.events.AbstractEvent
	{
		public BuildingObject myBuilding;
		
		public BuildingHoverEnterEvent(BuildingObject buildingObject)
		{
			myBuilding = buildingObject;
		}
	}
}

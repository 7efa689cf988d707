/*
 * Event holding the BuildingObject that was clicked, passed in by the constructor.
 */
using game;

namespace events
{
	public class BuildingClickEvent : ni.events.AbstractEvent
	{
		public BuildingObject myBuilding;
		
		public BuildingClickEvent(BuildingObject buildingObject)
		{
			myBuilding = buildingObject;
		}
	}
}

/*
 * Event holding the BuildingObject that broke, set once by the constructor.
 */
using game;

namespace events
{
	public class BuildingBrokenEvent : ni.events.AbstractEvent
	{
		public BuildingObject myBuilding;
		
		public BuildingBrokenEvent(BuildingObject buildingObject)
		{
			myBuilding = buildingObject;
		}
	}
}

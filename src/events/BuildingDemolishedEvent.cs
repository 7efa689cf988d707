/*
 * Event holding the demolished BuildingObject, set once by the constructor.
 */
using game;

namespace events
{
	public class BuildingDemolishedEvent : ni.events.AbstractEvent
	{
		public BuildingObject myBuilding;
		
		public BuildingDemolishedEvent(BuildingObject buildingObject)
		{
			myBuilding = buildingObject;
		}
	}
}

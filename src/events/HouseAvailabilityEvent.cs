/*
 * Event pairing a building template with a flag that says whether it is accessible, both set by
 * the constructor.
 */
using app;

namespace events
{
	public class HouseAvailabilityEvent : ni.events.AbstractEvent
	{
		public bool IsAccessible;
		public BuildingTemplate myBuildingTemplate;
		
		public HouseAvailabilityEvent(BuildingTemplate buildingTemplate, bool isAccessible)
		{
			myBuildingTemplate = buildingTemplate;
			IsAccessible = isAccessible;
		}
	}
}

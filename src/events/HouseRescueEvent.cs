/*
 * Event holding a building. The static fire method sends a new instance through the event router,
 * and listen registers a callback for this event type on the same router.
 */
using game;

namespace events
{
	public class HouseRescueEvent : ni.events.AbstractEvent
	{
		public BuildingObject buildingObject;
		
		public HouseRescueEvent(BuildingObject buildingObject)
		{
			this.buildingObject = buildingObject;
		}
		
		public static void fire(BuildingObject buildingObject)
		{
			ni.Core.eventRouter.fireEvent<HouseRescueEvent>(new HouseRescueEvent(buildingObject));
		}
		
		public static void listen(ni.events.EventCallback<HouseRescueEvent> callback)
		{
			ni.Core.eventRouter.registerListener<HouseRescueEvent>(callback);
		}
	}
}

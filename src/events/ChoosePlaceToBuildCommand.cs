/*
 * Command holding a building template and a build-mode flag. The EgyptGameDataModel listener reads
 * both to start placing that building.
 */
using app;

namespace events
{
	public class ChoosePlaceToBuildCommand : ni.events.AbstractEvent
	{
		public BuildingTemplate myBuildingTemplate;
		public bool myBuildMode;
		
		public ChoosePlaceToBuildCommand(BuildingTemplate buildingTemplate, bool buildMode)
		{
			myBuildingTemplate = buildingTemplate;
			myBuildMode = buildMode;
		}
	}
}

/*
 * Holds the game's resource list, filled from JSON. unSerialize registers an int "levelTime"
 * variable with the logic manager, then appends one GameResource per entry of the "resources"
 * array, in array order.
 */
using System.Collections.Generic;
using ni.game.gameresources;
using ni.game.logic;
using ni.serialization;

namespace ni.core {
	public class DataModel : ISerializable {
		private List<GameResource> myResources = new List<GameResource>();
		
		public DataModel() {}
		
		public List<GameResource> getResourcesList() {
			return myResources;
		}
		
		public virtual void serialize(JsonSerializer serializer) {
		}
		
		public virtual void unSerialize(JsonSerializer serializer) {
			// variables
			Core.logicManager.addVariableInt("levelTime", "time", 0, string.Empty);
			
			// resources
			JsonSerializer.Array resources = serializer.getArray("resources");
			// With no "resources" array the list is left unchanged; calling unSerialize again
			// appends the entries a second time.
			if (resources != null) {
				for (int i = 0; i < resources.size(); i ++) {
					JsonSerializer resourceObject = resources.getItem(i);
					GameResource res = new GameResource();
					res.unSerialize(resourceObject);
					myResources.Add(res);
				}
			}
		}
	}
}

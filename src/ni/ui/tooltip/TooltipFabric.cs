/*
 * Object factory that produces nothing: createInstance and getType return null, no file load is
 * requested, and destroyInstance does nothing.
 */
using ni.game.based;
using UnityEngine;


namespace ni.ui.tooltip {
	public class TooltipFabric : IBaseObjectFabric {
		public TooltipFabric() {
		}
		public bool needLoadFromFile() {
			return false;
		}
				
		public BaseObject createInstance() {
			return null;
		}
				
		public void destroyInstance(BaseObject bo) {
		}

		public System.Type getType() {
			return null;
		}
	}

}

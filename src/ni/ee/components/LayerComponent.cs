/*
 * Entity component holding an int layer; index caches its ComponentType index once the class is
 * initialised.
 */
using ni.ee;
using ni.ee.components;

namespace ni.ee.components {
	public class LayerComponent : EntityComponent {
		public static int index = ComponentType.getFor(typeof(LayerComponent)).getIndex();
		
		public int myLayer;
		
		public LayerComponent() {
		}
	}
}

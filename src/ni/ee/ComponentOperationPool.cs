/*
 * Pool of ComponentOperation objects that passes only itself, as creator, to _init. Both create
 * overloads ignore the allocator name.
 */
using ni.algo.cache;

namespace ni.ee {
	public class ComponentOperationPool : ObjectsPool , ICreator , IDisposer {
		
		public ComponentOperationPool() {
			_init(System.String.Empty, 256, this, null, null);
		}
		
		public object create(string allocator) {
			return new ComponentOperation();
		}

		public object create() {
			return new ComponentOperation();
		}
		
		public string getAllocatorName() {
			return null;
		}
	}
}

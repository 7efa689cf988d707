/*
 * Pool of Bits objects that is its own creator and allocator. create builds a fresh Bits, and
 * allocate clears a Bits handed out by the pool so bits set earlier don't carry over.
 */
using ni.algo.cache;
using ni.utils.bits;

namespace ni.ee {
	public class BitsPool : ObjectsPool , ICreator , IAllocator {
		public BitsPool() {
			_init(System.String.Empty, 256, this, this, null);
		}
		
		public void allocate(object element) {
			Bits bits = (Bits) element;
			bits.clear();
		}
		
		public object create(System.String allocator) {
			return new Bits();
		}
		public object create() {
			return new Bits();
		}

		public string getAllocatorName() {
			return System.String.Empty;
		}
	}
}

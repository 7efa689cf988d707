namespace ni.utils.bits {
	/// <summary>
	/// A growable set of bits, indexed from 0. Bits past the end read as clear.
	/// </summary>
	public class Bits {
		private long[] myWords = new long[1];

		public bool get(int index) {
			int word = index >> 6;
			if (word >= myWords.Length) {
				return false;
			}
			return (myWords[word] & (1L << (index & 63))) != 0;
		}

		public void set(int index) {
			int word = index >> 6;
			if (word >= myWords.Length) {
				System.Array.Resize(ref myWords, word + 1);
			}
			myWords[word] |= 1L << (index & 63);
		}

		public void clear(int index) {
			int word = index >> 6;
			if (word < myWords.Length) {
				myWords[word] &= ~(1L << (index & 63));
			}
		}

		public void clear() {
			System.Array.Clear(myWords, 0, myWords.Length);
		}
	}
}

// Stand-in for the Unity engine: a text file asset, only the members the game calls.
using System.IO;
using System.Text;

namespace UnityEngine {
	public class TextAsset : Object {
		private byte[] myBytes;

		internal TextAsset(string name, byte[] bytes) {
			this.name = name;
			myBytes = bytes;
		}

		// UTF-8, without a byte order mark.
		public string text {
			get {
				using (StreamReader reader = new StreamReader(new MemoryStream(myBytes), Encoding.UTF8, true)) {
					return reader.ReadToEnd();
				}
			}
		}

		public byte[] bytes {
			get { return myBytes; }
		}
	}
}

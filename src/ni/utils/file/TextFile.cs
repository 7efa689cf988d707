using System.IO;
using System.Text;

namespace ni.utils.file {
	/// <summary>
	/// A text file on disk, read and written whole. The default encoding is UTF-8 without a byte
	/// order mark. Writing does not create missing folders.
	/// </summary>
	public class TextFile {
		private string myPath;
		private Encoding myEncoding;

		public TextFile(string path, Encoding encoding = null) {
			myPath = path;
			myEncoding = (encoding == null) ? new UTF8Encoding(false) : encoding;
		}

		public bool exists() {
			return File.Exists(myPath);
		}

		public string read() {
			return File.ReadAllText(myPath, myEncoding);
		}

		public void write(string text) {
			File.WriteAllText(myPath, text, myEncoding);
		}
	}
}

using System.Globalization;
using System.Text;

namespace ni.utils.json {
	/// <summary>
	/// Keeps the number as its text, so a parsed "1.0" stays "1.0" and JsonSerializer.getValue
	/// still tells it from the int "1".
	/// </summary>
	public class JSONNumber : JSONNode {
		private string myText;

		public JSONNumber(int value) {
			myText = value.ToString(CultureInfo.InvariantCulture);
		}

		/// <summary>
		/// The shortest text that reads back as the same float: 0.7f gives "0.7", 2f gives "2".
		/// </summary>
		public JSONNumber(float value) {
			myText = value.ToString("R", CultureInfo.InvariantCulture);
		}

		internal JSONNumber(string text) {
			myText = text;
		}

		public override JSONNodeType Tag {
			get { return JSONNodeType.Number; }
		}

		public override string Value {
			get { return myText; }
		}

		internal override void write(StringBuilder text, string indent, string currentIndent) {
			text.Append(myText);
		}
	}
}

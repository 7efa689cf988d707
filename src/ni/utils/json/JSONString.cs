/*
 * A JSON string node; JSONObject uses writeQuoted for its keys too, so keys and values get the
 * same escaping.
 */
using System.Text;

namespace ni.utils.json {
	public class JSONString : JSONNode {
		private string myValue;

		public JSONString(string value) {
			myValue = value;
		}

		public override JSONNodeType Tag {
			get { return JSONNodeType.String; }
		}

		public override string Value {
			get { return myValue; }
		}

		internal override void write(StringBuilder text, string indent, string currentIndent) {
			writeQuoted(text, myValue);
		}

		/// <summary>
		/// Writes the string in quotes with JSON escapes; other characters are written as they are.
		/// </summary>
		internal static void writeQuoted(StringBuilder text, string value) {
			text.Append('"');
			foreach (char c in value) {
				switch (c) {
					// Quotes and backslashes are escaped, or they would end the string early or
					// start a false escape.
					case '"': text.Append("\\\""); break;
					case '\\': text.Append("\\\\"); break;
					case '\n': text.Append("\\n"); break;
					case '\r': text.Append("\\r"); break;
					case '\t': text.Append("\\t"); break;
					case '\b': text.Append("\\b"); break;
					case '\f': text.Append("\\f"); break;
					default:
						if (c < ' ') {
							text.Append("\\u").Append(((int)c).ToString("x4"));
						} else {
							text.Append(c);
						}
						break;
				}
			}
			text.Append('"');
		}
	}
}

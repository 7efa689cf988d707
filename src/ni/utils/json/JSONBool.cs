/*
 * A JSON true or false node: Value gives the lowercase word, which write appends without quotes
 * and the bool cast parses.
 */
using System.Text;

namespace ni.utils.json {
	public class JSONBool : JSONNode {
		private bool myValue;

		public JSONBool(bool value) {
			myValue = value;
		}

		public override JSONNodeType Tag {
			get { return JSONNodeType.Boolean; }
		}

		public override string Value {
			get { return myValue ? "true" : "false"; }
		}

		internal override void write(StringBuilder text, string indent, string currentIndent) {
			text.Append(Value);
		}
	}
}

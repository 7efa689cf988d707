using System.Globalization;
using System.Text;

namespace ni.utils.json {
	/// <summary>
	/// A JSON value. A JSON null is held as a C# null, the same as a missing entry.
	/// The casts read Value: text that is not a number converts to 0 and text other than
	/// true/false to false, as a null node does.
	/// </summary>
	public abstract class JSONNode {
		public abstract JSONNodeType Tag { get; }

		public bool IsNumber {
			get { return Tag == JSONNodeType.Number; }
		}

		/// <summary>
		/// The text of a string, number or bool; empty for an object or an array.
		/// </summary>
		public virtual string Value {
			get { return string.Empty; }
		}

		/// <summary>
		/// Compact text on one line.
		/// </summary>
		public override string ToString() {
			StringBuilder text = new StringBuilder();
			write(text, null, string.Empty);
			return text.ToString();
		}

		/// <summary>
		/// One entry a line, each level indented by one more indent.
		/// </summary>
		public string ToString(string indent) {
			StringBuilder text = new StringBuilder();
			write(text, indent, string.Empty);
			return text.ToString();
		}

		/// <summary>
		/// A null indent writes compact text; currentIndent is the indent of the line the node
		/// starts on.
		/// </summary>
		internal abstract void write(StringBuilder text, string indent, string currentIndent);

		internal static void writeNode(StringBuilder text, JSONNode node, string indent, string currentIndent) {
			if (node == null) {
				text.Append("null");
			} else {
				node.write(text, indent, currentIndent);
			}
		}

		public static explicit operator string(JSONNode node) {
			return (node == null) ? null : node.Value;
		}

		public static explicit operator float(JSONNode node) {
			return (float)toDouble(node);
		}

		public static explicit operator int(JSONNode node) {
			return (int)toDouble(node);
		}

		public static explicit operator bool(JSONNode node) {
			bool result;
			return node != null && bool.TryParse(node.Value, out result) && result;
		}

		private static double toDouble(JSONNode node) {
			double result;
			if (node == null || !double.TryParse(node.Value, NumberStyles.Float, CultureInfo.InvariantCulture, out result)) {
				return 0;
			}
			return result;
		}
	}
}

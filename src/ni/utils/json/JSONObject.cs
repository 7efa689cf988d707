using System.Collections.Generic;
using System.Text;

namespace ni.utils.json {
	/// <summary>
	/// Keeps its keys in the order they were first added.
	/// </summary>
	public class JSONObject : JSONNode {
		private List<string> myKeys = new List<string>();
		private Dictionary<string, JSONNode> myValues = new Dictionary<string, JSONNode>();

		public override JSONNodeType Tag {
			get { return JSONNodeType.Object; }
		}

		public JSONNode this[string key] {
			get { return getValue(key); }
		}

		public JSONNode this[int index] {
			get { return (index >= 0 && index < myKeys.Count) ? myValues[myKeys[index]] : null; }
		}

		/// <summary>
		/// An existing key keeps its place and gets the new item.
		/// </summary>
		public void Add(string key, JSONNode item) {
			if (!myValues.ContainsKey(key)) {
				myKeys.Add(key);
			}
			myValues[key] = item;
		}

		public bool containsKey(string key) {
			return myValues.ContainsKey(key);
		}

		/// <summary>
		/// Null when the index is out of range.
		/// </summary>
		public string getKey(int index) {
			return (index >= 0 && index < myKeys.Count) ? myKeys[index] : null;
		}

		/// <summary>
		/// Null when there is no such key.
		/// </summary>
		public JSONNode getValue(string key) {
			JSONNode value;
			myValues.TryGetValue(key, out value);
			return value;
		}

		internal override void write(StringBuilder text, string indent, string currentIndent) {
			if (myKeys.Count == 0) {
				text.Append("{}");
				return;
			}
			string itemIndent = currentIndent + indent;
			text.Append('{');
			for (int i = 0; i < myKeys.Count; i++) {
				if (i > 0) {
					text.Append(',');
				}
				if (indent != null) {
					text.Append('\n').Append(itemIndent);
				}
				JSONString.writeQuoted(text, myKeys[i]);
				text.Append((indent != null) ? ": " : ":");
				writeNode(text, myValues[myKeys[i]], indent, itemIndent);
			}
			if (indent != null) {
				text.Append('\n').Append(currentIndent);
			}
			text.Append('}');
		}
	}
}

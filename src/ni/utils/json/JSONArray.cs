/*
 * A JSON array node that keeps its items in order, nulls included, and writes them as JSON text
 * through JSONNode.writeNode.
 */
using System.Collections.Generic;
using System.Text;

namespace ni.utils.json {
	public class JSONArray : JSONNode {
		private List<JSONNode> myItems = new List<JSONNode>();

		public override JSONNodeType Tag {
			get { return JSONNodeType.Array; }
		}

		public int Count {
			get { return myItems.Count; }
		}

		public JSONNode this[int index] {
			// An index out of range gives null, the same as a stored JSON null; Remove throws for
			// a bad index instead.
			get { return (index >= 0 && index < myItems.Count) ? myItems[index] : null; }
		}

		public void Add(JSONNode item) {
			myItems.Add(item);
		}

		/// <summary>
		/// Returns the removed item.
		/// </summary>
		public JSONNode Remove(int index) {
			JSONNode item = myItems[index];
			myItems.RemoveAt(index);
			return item;
		}

		internal override void write(StringBuilder text, string indent, string currentIndent) {
			if (myItems.Count == 0) {
				text.Append("[]");
				return;
			}
			// With a null indent the items follow the commas directly, as in [1,2]; with an indent
			// of "  " each item goes on its own line, one level deeper.
			string itemIndent = currentIndent + indent;
			text.Append('[');
			for (int i = 0; i < myItems.Count; i++) {
				if (i > 0) {
					text.Append(',');
				}
				if (indent != null) {
					text.Append('\n').Append(itemIndent);
				}
				writeNode(text, myItems[i], indent, itemIndent);
			}
			if (indent != null) {
				text.Append('\n').Append(currentIndent);
			}
			text.Append(']');
		}
	}
}

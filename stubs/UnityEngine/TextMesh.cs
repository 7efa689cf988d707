// Stand-in for the Unity engine: the 3D text, only the members the game calls. Nothing is drawn; the
// text is measured with its font so that its renderer has bounds.
namespace UnityEngine {
	public sealed class TextMesh : Component {
		// As in the engine, ten font pixels make one local unit.
		private const float UNITS_PER_PIXEL = 0.1f;

		public string text { get; set; } = string.Empty;

		public Font font { get; set; }

		public int fontSize { get; set; }

		public FontStyle fontStyle { get; set; }

		public TextAlignment alignment { get; set; }

		public TextAnchor anchor { get; set; }

		public Color color { get; set; } = Color.white;

		private bool myIsCopy;

		// As in the engine, a text mesh comes with its renderer; a copy finds the copy of the original's.
		internal override void onAdded() {
			if (!myIsCopy && gameObject.GetComponent<MeshRenderer>() == null) {
				gameObject.AddComponent<MeshRenderer>();
			}
		}

		internal override void resetForClone() {
			myIsCopy = true;
		}

		// The text's box in local units, placed around the origin by the anchor.
		internal Bounds localBounds {
			get {
				string[] lines = text.Split('\n');
				float width = 0f;
				foreach (string line in lines) {
					float lineWidth = 0f;
					foreach (char c in line) {
						CharacterInfo info;
						if (font != null && font.GetCharacterInfo(c, out info, fontSize, fontStyle)) {
							lineWidth += info.advance;
						}
					}
					width = Mathf.Max(width, lineWidth);
				}
				width *= UNITS_PER_PIXEL;
				float height = text.Length == 0 ? 0f : lines.Length * fontSize * UNITS_PER_PIXEL;
				int column = (int)anchor % 3;
				int row = (int)anchor / 3;
				Vector3 center = new Vector3(width / 2f - column * width / 2f, -height / 2f + row * height / 2f, 0f);
				return new Bounds(center, new Vector3(width, height, 0f));
			}
		}
	}
}

// Stand-in for the Unity engine: the font, only the members the game calls. There are no glyphs here:
// every font is measured as a plain proportional one.
using System;

namespace UnityEngine {
	public sealed class Font : Object {
		public Font(string name) {
			this.name = name;
			material = new Material(Shader.Find("GUI/Text Shader"));
		}

		public Material material { get; set; }

		// A space takes 0.28 of the size, any other character 0.55.
		public bool GetCharacterInfo(char ch, out CharacterInfo info, int size, FontStyle style) {
			float share = ch == ' ' ? 0.28f : 0.55f;
			info = new CharacterInfo();
			info.advance = (int)Math.Round(size * share);
			return true;
		}
	}
}

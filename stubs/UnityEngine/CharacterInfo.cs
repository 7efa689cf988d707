// Stand-in for the Unity engine: a glyph's metrics, only the members the game calls.
namespace UnityEngine {
	public struct CharacterInfo {
		// Pixels to the next glyph.
		public int advance { get; set; }
	}
}

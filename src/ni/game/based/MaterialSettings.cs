using UnityEngine;

namespace ni.game.based {
	/// <summary>
	/// Tint of a display object's material: the colour offset is added to the texture colour, then
	/// the result is multiplied by the colour.
	/// </summary>
	public class MaterialSettings {

		public Vector4 myColorOffset;

		public Color myColor;

		public MaterialSettings(Vector4 colorOffset, Color color) {
			myColorOffset = colorOffset;
			myColor = color;
		}
	}
}

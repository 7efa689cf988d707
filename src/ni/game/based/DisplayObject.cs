using UnityEngine;
using ni.serialization;

namespace ni.game.based {
	/// <summary>
	/// Base of every visible object: it keeps its transform in the layout data and tints its
	/// renderer's material through MaterialSettings.
	/// </summary>
	public class DisplayObject : BaseObject {

		protected MaterialSettings myCurrentMaterialSettings = new MaterialSettings(Vector4.zero, Color.white);

		protected DisplayObject() : base () {
		}

		public override void serialize(JsonSerializer serializer) {
			base.serialize(serializer);
			serializeTransformData(serializer);
		}

		/// <summary>
		/// The own transform is read before the children, so children written with world rotations
		/// get them under the final parent rotation.
		/// </summary>
		protected override void _unSerializeImpl(JsonSerializer serializer, bool callOnCreate) {
			unSerializeTransformData(serializer);
			base._unSerializeImpl(serializer, callOnCreate);
		}

		/// <summary>
		/// Null while this object has no renderer.
		/// </summary>
		public Material getMaterial() {
			Renderer renderer = GetComponent<Renderer>();
			if (renderer == null) {
				return null;
			}
			return renderer.sharedMaterial;
		}

		public void setMaterial(Material material) {
			GetComponent<Renderer>().sharedMaterial = material;
		}

		/// <summary>
		/// The settings are copied into the current ones and drawn by a material that has the tint
		/// properties; an object without a material only keeps them.
		/// </summary>
		protected virtual void setMaterialSettings(MaterialSettings settings) {
			myCurrentMaterialSettings.myColor = settings.myColor;
			myCurrentMaterialSettings.myColorOffset = settings.myColorOffset;
			Material material = getMaterial();
			if (material != null) {
				material.SetVector("_CustomColorOffset", settings.myColorOffset);
				material.SetColor("_CustomColorMultiplier", settings.myColor);
			}
		}

		/// <summary>
		/// Text takes the alpha in its own colour; anything else in the alpha of its tint, so only
		/// this object changes and not its children.
		/// </summary>
		public void setAlpha(float alpha) {
			TextMesh textMesh = GetComponent<TextMesh>();
			if (textMesh != null) {
				Color textColor = textMesh.color;
				textColor.a = alpha;
				textMesh.color = textColor;
				return;
			}
			Color color = myCurrentMaterialSettings.myColor;
			color.a = alpha;
			myCurrentMaterialSettings.myColor = color;
			setMaterialSettings(myCurrentMaterialSettings);
		}
	}
}

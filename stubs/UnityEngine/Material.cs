// Stand-in for the Unity engine: the material, only the members the game calls. It holds the values set on it.
using System.Collections.Generic;

namespace UnityEngine {
	/// <summary>
	/// mainTexture always reads and writes the "_MainTex" entry. The engine instead uses the
	/// property that the shader marks as its main texture.
	/// </summary>
	public class Material : Object {
		private Dictionary<string, float> myFloats = new Dictionary<string, float>();
		private Dictionary<string, Color> myColors = new Dictionary<string, Color>();
		private Dictionary<string, Vector4> myVectors = new Dictionary<string, Vector4>();
		private Dictionary<string, Texture> myTextures = new Dictionary<string, Texture>();

		public Material(Shader shader) {
			this.shader = shader;
			name = shader != null ? shader.name : string.Empty;
		}

		public Material(Material source) {
			shader = source.shader;
			name = source.name;
			myFloats = new Dictionary<string, float>(source.myFloats);
			myColors = new Dictionary<string, Color>(source.myColors);
			myVectors = new Dictionary<string, Vector4>(source.myVectors);
			myTextures = new Dictionary<string, Texture>(source.myTextures);
		}

		public Shader shader { get; set; }

		public Texture mainTexture {
			get {
				Texture value;
				myTextures.TryGetValue("_MainTex", out value);
				return value;
			}
			set { SetTexture("_MainTex", value); }
		}

		public void SetFloat(string name, float value) {
			myFloats[name] = value;
		}

		public void SetColor(string name, Color value) {
			myColors[name] = value;
		}

		public Color GetColor(string name) {
			Color value;
			myColors.TryGetValue(name, out value);
			return value;
		}

		public void SetVector(string name, Vector4 value) {
			myVectors[name] = value;
		}

		public void SetTexture(string name, Texture value) {
			myTextures[name] = value;
		}
	}
}

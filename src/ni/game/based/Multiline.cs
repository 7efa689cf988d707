using UnityEngine;
using ni.resources;
using ni.serialization;
using ni.utils.json;

namespace ni.game.based {
	/// <summary>
	/// A texture cut into a grid of parts that stretch on their own, like a window frame whose
	/// middle grows with its text. Columns run left to right from x 0 and rows top to bottom from
	/// y 0. Part i takes the texture from the previous UV boundary (0 for the first part) to
	/// myUVX[i], so the UVs count from the left and from the top.
	/// </summary>
	public class Multiline : DisplayObject {

		public string myTexturePath = string.Empty;

		public float[] myWidths = new float[0];

		public float[] myHeights = new float[0];

		public float[] myUVX = new float[0];

		public float[] myUVY = new float[0];

		private float myMinWidth;

		private Mesh myMesh;

		protected Multiline() : base () {
		}

		public override void serialize(JsonSerializer serializer) {
			base.serialize(serializer);
			serializer.add("texture", myTexturePath);
			serializer.add("minWidth", myMinWidth);
			addFloats(serializer, "widths", myWidths);
			addFloats(serializer, "heights", myHeights);
			addFloats(serializer, "uvx", myUVX);
			addFloats(serializer, "uvy", myUVY);
			serializer.add("isColliderEnabled", GetComponent<BoxCollider>() != null);
		}

		protected override void _unSerializeImpl(JsonSerializer serializer, bool callOnCreate) {
			base._unSerializeImpl(serializer, false);
			myMinWidth = serializer.getFloat("minWidth", 0);
			myWidths = getFloats(serializer, "widths");
			myHeights = getFloats(serializer, "heights");
			myUVX = getFloats(serializer, "uvx");
			myUVY = getFloats(serializer, "uvy");
			string texturePath = serializer.getString("texture", string.Empty);
			if (!string.IsNullOrEmpty(texturePath)) {
				setTexture(texturePath);
			}
			rebuild();
			// A collider, when asked for, covers the parts as they are now; later size changes
			// leave it as it is.
			if (serializer.getBool("isColliderEnabled", false)) {
				BoxCollider collider = gameObject.GetOrCreate<BoxCollider>();
				collider.size = new Vector3(getWindowWidth(), getWindowHeight(), 0);
				collider.center = new Vector3(getWindowWidth() / 2, -getWindowHeight() / 2, 0);
			}
			if (callOnCreate) onCreated();
		}

		private static void addFloats(JsonSerializer serializer, string key, float[] values) {
			JsonSerializer.Array array = serializer.addArray(key);
			for (int i = 0; i < values.Length; i++) {
				array.getJSONArray().Add(new JSONNumber(values[i]));
			}
		}

		private static float[] getFloats(JsonSerializer serializer, string key) {
			JsonSerializer.Array array = serializer.getArray(key);
			if (array == null) {
				return new float[0];
			}
			float[] values = new float[array.size()];
			for (int i = 0; i < values.Length; i++) {
				values[i] = (float)array.getNode(i);
			}
			return values;
		}

		/// <summary>
		/// A missing texture is only logged; the parts keep their sizes.
		/// </summary>
		public void setTexture(string path) {
			myTexturePath = path;
			Resource<Texture> res = Core.resourceManager.getResource<Texture>(path);
			if (res == null || res.resObject == null) {
				log.e("red", "Multiline", "Texture '" + path + "' not found for '" + name + "'");
				return;
			}
			if (getMaterial() == null) {
				if (GetComponent<MeshRenderer>() == null) {
					addComponent<MeshRenderer>();
				}
				// Own material with the tint properties, as SpriteObject has, so setAlpha and the
				// material settings work here too.
				setMaterial(new Material(Shader.Find("VellaLio/Other/ComplexTint")));
			}
			getMaterial().mainTexture = res.resObject;
		}

		public float getMinWidth() {
			return myMinWidth;
		}

		public float getPartWidth(int index) {
			return myWidths[index];
		}

		public float getPartHeight(int index) {
			return myHeights[index];
		}

		public void setPartWidth(int index, float width) {
			myWidths[index] = width;
			rebuild();
		}

		public void setPartHeight(int index, float height) {
			myHeights[index] = height;
			rebuild();
		}

		/// <summary>
		/// Needed after myUVX or myUVY were changed directly.
		/// </summary>
		protected override void onApplyModifications() {
			base.onApplyModifications();
			rebuild();
		}

		/// <summary>
		/// One quad per part. The window size becomes the sum of the part sizes; it is forced, since
		/// the parts grow from the left top corner and nothing is moved.
		/// </summary>
		private void rebuild() {
			int columns = myWidths.Length;
			int rows = myHeights.Length;
			Vector3[] vertices = new Vector3[columns * rows * 4];
			Vector2[] uv = new Vector2[vertices.Length];
			int[] triangles = new int[columns * rows * 6];
			float top = 0;
			for (int row = 0; row < rows; row++) {
				float bottom = top - myHeights[row];
				float v0 = 1 - boundary(myUVY, row - 1, rows);
				float v1 = 1 - boundary(myUVY, row, rows);
				float left = 0;
				for (int column = 0; column < columns; column++) {
					float right = left + myWidths[column];
					float u0 = boundary(myUVX, column - 1, columns);
					float u1 = boundary(myUVX, column, columns);
					int part = row * columns + column;
					int vertex = part * 4;
					vertices[vertex] = new Vector3(left, bottom, 0);
					vertices[vertex + 1] = new Vector3(right, bottom, 0);
					vertices[vertex + 2] = new Vector3(right, top, 0);
					vertices[vertex + 3] = new Vector3(left, top, 0);
					uv[vertex] = new Vector2(u0, v1);
					uv[vertex + 1] = new Vector2(u1, v1);
					uv[vertex + 2] = new Vector2(u1, v0);
					uv[vertex + 3] = new Vector2(u0, v0);
					int triangle = part * 6;
					triangles[triangle] = vertex;
					triangles[triangle + 1] = vertex + 2;
					triangles[triangle + 2] = vertex + 1;
					triangles[triangle + 3] = vertex;
					triangles[triangle + 4] = vertex + 3;
					triangles[triangle + 5] = vertex + 2;
					left = right;
				}
				top = bottom;
			}
			if (myMesh == null) {
				myMesh = new Mesh();
				myMesh.name = "Multiline_Mesh";
				MeshFilter filter = GetComponent<MeshFilter>();
				if (filter == null) {
					filter = addComponent<MeshFilter>();
				}
				filter.mesh = myMesh;
			}
			myMesh.Clear();
			myMesh.vertices = vertices;
			myMesh.uv = uv;
			myMesh.triangles = triangles;
			myMesh.RecalculateNormals();
			_forceSetWindowWidth(sum(myWidths));
			_forceSetWindowHeight(sum(myHeights));
		}

		private static float sum(float[] values) {
			float result = 0;
			for (int i = 0; i < values.Length; i++) {
				result += values[i];
			}
			return result;
		}

		/// <summary>
		/// UV boundary after part index; -1 is the texture edge. Parts without UVs in the data share
		/// the texture evenly, e.g. the second of four parts ends at 0.5.
		/// </summary>
		private static float boundary(float[] uvs, int index, int count) {
			if (index < 0) {
				return 0;
			}
			if (index < uvs.Length) {
				return uvs[index];
			}
			return (index + 1) / (float)count;
		}
	}
}

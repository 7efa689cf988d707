using UnityEngine;

namespace ni.game.based.grid {
	/// <summary>
	/// Grid mesh.
	/// </summary>
	public class GridMesh {

		/// <summary>
		/// The grid mesh.
		/// </summary>
		private Mesh myMesh;

		/// <summary>
		/// The grid uv.
		/// </summary>
		private Vector2[] myUV;

		/// <summary>
		/// Initializes a new instance of the <see cref="ni.game.based.grid.GridMesh"/> class.
		/// </summary>
		public GridMesh() {
		}

		/// <summary>
		/// Gets the mesh.
		/// </summary>
		/// <returns>The mesh.</returns>
		public Mesh getMesh() {
			return myMesh;
		}

		/// <summary>
		/// Gets the UV.
		/// </summary>
		/// <returns>The UV.</returns>
		public Vector2[] getUV() {
			return myUV;
		}

		/// <summary>
		/// Builds the Mesh.
		/// </summary>
		/// <param name="xSize">X size.</param>
		/// <param name="ySize">Y size.</param>
		/// <param name="tileSizeX">Tile size x.</param>
		/// <param name="tileSizeY">Tile size y.</param>
		/// <param name="offset">Offset.</param>
		public void buildMesh(int xSize, int ySize, float tileSizeX, float tileSizeY, float offset) {
			// Each cell has its own four vertices and two triangles; for example, 3x2 cells give
			// 24 vertices and 36 indices.
			int cellsCount = xSize * ySize;
			int _tileTrianglesCount = cellsCount * 6;
			int _tileVerticesCount = cellsCount * 4;
			Vector3[] vertices = new Vector3[_tileVerticesCount];
			Vector3[] normals = new Vector3[_tileVerticesCount];
			Vector2[] uvs = new Vector2[_tileVerticesCount];
			int[] tris = new int[_tileTrianglesCount];
			int vIndex = 0;
			for (int i = 0; i < ySize; i++) {
				for (int j = 0; j < xSize; j++) {
					// Cells are centred on the origin: with xSize 4, the columns start at -2, -1,
					// 0 and 1.
					float left = j - ((float)xSize / 2);
					float bottom = i - ((float)ySize / 2);
					float btmLef = left + bottom;
					float right = (j + 1) - ((float)xSize / 2);
					float top = (i + 1) - ((float)ySize / 2);
					float topRig = right + top;
					// offset shears every corner by (column + row) in both x and y, turning the
					// square grid into a skewed, rhombus-like layout.
					float _x0 = left * tileSizeX + btmLef * offset;
					float _y0 = bottom * tileSizeY + btmLef * offset;
					float _x1 = right * tileSizeX + topRig * offset;
					float _y2 = top * tileSizeY + topRig * offset;
					vertices[vIndex] = new Vector3(_x0, _y0, 0);
					vertices[vIndex + 1] = new Vector3(_x1 - offset, _y0 + offset, 0);
					vertices[vIndex + 2] = new Vector3(_x1, _y2, 0);
					vertices[vIndex + 3] = new Vector3(_x0 + offset, _y2 - offset, 0);
					vIndex += 4;
				}
			}
			int ti = 0;
			vIndex = 0;
			for (int cell = 0; cell < cellsCount; cell++) {
				// The index array starts at zero, so += acts as plain assignment. Swapping slots 1
				// and 2 and slots 4 and 5 sets the triangle winding.
				tris[ti] += vIndex;
				tris[ti + 2] += vIndex + 1;
				tris[ti + 1] += vIndex + 2;
				tris[ti + 3] += vIndex;
				tris[ti + 5] += vIndex + 2;
				tris[ti + 4] += vIndex + 3;
				vIndex += 4;
				ti += 6;
			}
			myMesh = new Mesh();
			myMesh.Clear();
			myMesh.vertices = vertices;
			myMesh.triangles = tris;
			// Normals and UVs stay all-zero; callers fill UVs through getUV.
			myMesh.normals = normals;
			myMesh.uv = uvs;
			myUV = uvs;
		}
	}
}

using System;
using UnityEngine;

namespace ni.utils.mesh
{
	public static class MeshUtils
	{
		/// <summary>
		/// A flat disc in the XY plane around the origin: a centre vertex and segments vertices on
		/// the rim, one triangle per segment, UVs mapping the disc onto the unit square.
		/// </summary>
		public static Mesh createCircleMesh(int segments, float radius)
		{
			Vector3[] vertices = new Vector3[segments + 1];
			Vector2[] uv = new Vector2[segments + 1];
			int[] triangles = new int[segments * 3];

			vertices[0] = new Vector3(0, 0, 0);
			uv[0] = new Vector2(0.5f, 0.5f);
			for(int i = 0; i < segments; i++)
			{
				double angle = 2 * Math.PI * i / segments;
				float cos = (float)Math.Cos(angle);
				float sin = (float)Math.Sin(angle);
				vertices[i + 1] = new Vector3(cos * radius, sin * radius, 0);
				uv[i + 1] = new Vector2(0.5f + cos * 0.5f, 0.5f + sin * 0.5f);

				// clockwise as seen by the camera, which looks along +z
				triangles[i * 3] = 0;
				triangles[i * 3 + 1] = (i + 1) % segments + 1;
				triangles[i * 3 + 2] = i + 1;
			}

			Mesh mesh = new Mesh();
			mesh.vertices = vertices;
			mesh.uv = uv;
			mesh.triangles = triangles;
			mesh.RecalculateNormals();
			return mesh;
		}
	}
}

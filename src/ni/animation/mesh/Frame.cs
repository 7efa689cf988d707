/*
 * Holds one animation frame's pivot, size, UV area, rotation flag, and four-entry vertex and UV
 * arrays.
 */
using UnityEngine;

namespace ni.animation.mesh
{
	public class Frame
	{
		public Vector2 myPivot;
		public Vector2 mySize;
		public Vector2 myUV;
		public Vector2 myUVSize;
		public bool myRotated;

		public Vector3[] vertices = new Vector3[4];
		public Vector2[] uv = new Vector2[4];
	}
}

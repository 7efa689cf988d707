using System;
using UnityEngine;

namespace ni.utils.debug.gizmos {
	/// <summary>
	/// Draws an arrow from pos to pos + direction, with its head in the XY plane.
	/// </summary>
	public static class GizmosArrow {
		private const float HEAD_LENGTH = 0.25f;
		private const float HEAD_ANGLE = 20f;

		public static void forGizmo(Vector3 pos, Vector3 direction, Color color) {
			Gizmos.color = color;
			Vector3 end = pos + direction;
			Gizmos.DrawLine(pos, end);

			// The head sides are the reversed direction, shortened and turned both ways.
			Vector3 back = (Vector3.zero - direction) * HEAD_LENGTH;
			Gizmos.DrawLine(end, end + rotateXY(back, HEAD_ANGLE));
			Gizmos.DrawLine(end, end + rotateXY(back, -HEAD_ANGLE));
		}

		private static Vector3 rotateXY(Vector3 v, float degrees) {
			double radians = degrees * Math.PI / 180.0;
			float cos = (float)Math.Cos(radians);
			float sin = (float)Math.Sin(radians);
			return new Vector3(v.x * cos - v.y * sin, v.x * sin + v.y * cos, v.z);
		}
	}
}

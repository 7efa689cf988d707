using System.Collections.Generic;
using UnityEngine;

namespace ni.utils.math
{
	/// <summary>
	/// A closed polygon: the last point joins the first.
	/// </summary>
	public class Polygon2
	{
		private List<Vector2> myPoints = new List<Vector2>();

		public void add(Vector2 point)
		{
			myPoints.Add(point);
		}

		/// <summary>
		/// Even-odd test: a point inside the outline gives true.
		/// </summary>
		public bool contains(Vector2 point)
		{
			bool inside = false;
			for(int i = 0, j = myPoints.Count - 1; i < myPoints.Count; j = i++)
			{
				Vector2 a = myPoints[i];
				Vector2 b = myPoints[j];
				if((a.y > point.y) != (b.y > point.y)
					&& point.x < (b.x - a.x) * (point.y - a.y) / (b.y - a.y) + a.x)
				{
					inside = !inside;
				}
			}
			return inside;
		}

		/// <summary>
		/// True when every edge of the outline is farther from the point than distance.
		/// </summary>
		public bool distanceMoreThan(Vector2 point, float distance)
		{
			float sqrDistance = distance * distance;
			for(int i = 0, j = myPoints.Count - 1; i < myPoints.Count; j = i++)
			{
				if(sqrDistanceToSegment(point, myPoints[j], myPoints[i]) <= sqrDistance)
					return false;
			}
			return true;
		}

		private static float sqrDistanceToSegment(Vector2 point, Vector2 a, Vector2 b)
		{
			float abX = b.x - a.x;
			float abY = b.y - a.y;
			float length = abX * abX + abY * abY;
			float t = 0;
			if(length > 0)
			{
				t = ((point.x - a.x) * abX + (point.y - a.y) * abY) / length;
				t = t < 0 ? 0 : (t > 1 ? 1 : t);
			}
			float dx = a.x + abX * t - point.x;
			float dy = a.y + abY * t - point.y;
			return dx * dx + dy * dy;
		}
	}
}

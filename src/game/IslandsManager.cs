using ni.utils.math;
using ni.serialization;
using System.Collections.Generic;
using UnityEngine;

namespace game
{
	/// <summary>
	/// Работа с полигонами на карте.
	/// </summary>
	public class IslandsManager: ISerializable
	{
		private List<Polygon2> myPolygons = new List<Polygon2>();

		public IslandsManager(){}

		/// <summary>
		/// Проверка, удовлетворяет ли точка условиям удаления от берега.
		/// </summary>
		/// <param name="point"> Точка. </param>
		/// <param name="distanceFromCoast"> Дистанция от нашх полигонов, подсчитанная ранее и передана как константа. </param>
		/// <returns> true, если точка удовлетворяет условиям. </returns>
		public bool distanceMoreThan(Vector2 point, float distanceFromCoast)
		{
			// Returns true only when every polygon reports that the point is farther than the distance.
			// With no polygons it returns true.
			for (int i = 0; i < myPolygons.Count; i++)
			{
				if (!myPolygons[i].distanceMoreThan(point, distanceFromCoast))
				{
					return false;
				}
			}

			return true;
		}

		/// <summary>
		/// Найдена ли точка нашего полигона.
		/// </summary>
		/// <param name="point"> Точка для поиска. </param>
		/// <returns> true, если точка не наша. </returns>
		public bool findWaterPoint(Vector2 point)
		{
			// A point counts as water when it lies in none of the polygons. With no polygons
			// loaded, every point is water.
			for (int i = 0; i < myPolygons.Count; i++)
			{
				if (myPolygons[i].contains(point))
				{
					return false;
				}
			}

			return true;
		}

		/// <summary>
		/// Nothing is written here, so polygons only come from unSerialize.
		/// </summary>
		public void serialize(JsonSerializer serializer)
		{
		}

		/// <summary>
		/// Polygons are appended to those already held, so loading twice would duplicate them.
		/// Points with no coordinates default to (0, 0).
		/// </summary>
		public void unSerialize(JsonSerializer serializer)
		{	
			JsonSerializer.Array polygons = serializer.getArray("polygons");
			for (int i = 0; i < polygons.size(); i++)
			{
				JsonSerializer polygonData = polygons.getItem(i);
				JsonSerializer.Array points = polygonData.getArray("points");
				Polygon2 polygon = new Polygon2();
				myPolygons.Add(polygon);
				for (int j = 0; j < points.size(); j++)
				{
					JsonSerializer pointData = points.getItem(j);
					polygon.add(new Vector2(pointData.getFloat("x", 0.0f), pointData.getFloat("y", 0.0f)));
				}
			}
		}
	}
}

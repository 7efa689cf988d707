/*
 * Holds a grid's size, one integer cell type per cell in row-major order, optional placed elements
 * per cell and a list of road cell indices, and saves the size and cells as JSON fields.
 */
using System.Collections.Generic;
using ni.serialization;
using ni.game.based;
using System.Text;

namespace game.grid
{
	/// <summary>
	/// Данные которые можно повесить на любой GameObject и работать через них с модулем Grid
	/// </summary>
	public class GridData : ISerializable
	{
		public int size_x = 10;
		public int size_y = 10;
		public int[] myCells;
		
		public IGridHover[] myElementsOnGrid;
		public List<int> myRoad = new List<int>();

		public GridData()
		{

		}

		public void resetCells()
		{
			// Set size_x and size_y first; every cell starts at 0, which is CELL_BLOCKED.
			myCells = new int[size_x * size_y];
		}

		public void serialize(JsonSerializer serializer)
		{
			serializer.add("gridX", size_x);
			serializer.add("gridY", size_y);

			StringBuilder cells = new StringBuilder();
			// Each cell is written as one digit, so types 0–5 fit. A cell holding a placed element
			// is saved as CELL_BUILDING_FREE, so placements are not kept in the saved layout.
			for (int i = 0; i < myCells.Length; i++)
			{
				cells.Append(null != myElementsOnGrid && null != myElementsOnGrid[i]
					? GridObject.CELL_BUILDING_FREE
					: myCells[i]);
			}
			serializer.add("cells", cells.ToString());
		}

		public List<int> getRoad()
		{
			return myRoad;
		}


		public void unSerialize(JsonSerializer serializer)
		{
			size_x = serializer.getInt("gridX", 0);
			size_y = serializer.getInt("gridY", 0);
			resetCells();

			string cells = serializer.getString("cells", string.Empty);
			for (int i = 0; i < cells.Length; i++)
			{
				int result = 0;
				// A non-digit character parses to 0, which is CELL_BLOCKED. Only CELL_ROAD cells,
				// not CELL_ROAD_2 or expensive road, are added to myRoad.
				int.TryParse(cells[i].ToString(), out result);
				myCells[i] = result;
				if (result == GridObject.CELL_ROAD)
				{
					myRoad.Add(i);
				}
			}
		}
	}
}

/*
 * Owns the level's GridObject: it builds the grid from scratch for a given size, or rebuilds it
 * from the "grid" object of saved level data, and it switches hover on after loading. The
 * rotation, tile sizes and cell offset given to the constructor are reused each time a grid is
 * created. serialize writes the grid under "grid" before the base data, and prepareStructure reads
 * it back from the same key.
 */
using game.grid;
using ni.game.based;
using ni.serialization;
using UnityEngine;

namespace game {

	public class EgyptLevelBase: LevelObject
	{
		private int gridX;
		private int gridY;
		private float myTileSizeX=0.1f;
		private float myTileSizeY = 0.1f;
		private float myGridRotationAngle;
		private float myCellsOffset;

		private GridObject myGrid;

		public EgyptLevelBase(float gridRotationAngle, float tileSizeX, float tileSizeY, float cellsOffset)
		{
			myGridRotationAngle = gridRotationAngle;
			myTileSizeX = tileSizeX;
			myTileSizeY = tileSizeY;
			myCellsOffset = cellsOffset;
		}

		public void prepareGrid( int xSize, int ySize ) {
			myGrid = GridObject.createObject(myGridRotationAngle, myTileSizeX,myTileSizeY, myCellsOffset);
			addChild(myGrid);
			// Placed at z = 1 - myScaleForZ, while a grid restored in prepareStructure sits at
			// -myScaleForZ / 2.
			myGrid.gameObject.transform.localPosition = new Vector3(0, 0, -1 * myScaleForZ+1);
			prepareStructure(null);
		

			gridX = xSize;
			gridY = ySize;
			// Sizes of zero or below fall back to 10, so prepareGrid(0, 0) gives a 10 by 10 grid;
			// the cells are reset before the mesh is built for that size.
			if (gridX <= 0)
				gridX = 10;
			if (gridY <= 0)
				gridY = 10;
			getGrid().myGridData.size_x = gridX;
			getGrid().myGridData.size_y = gridY;
			getGrid().myGridData.resetCells();
			getGrid().buildMesh( gridX, gridY );
		}

		public GridObject getGrid()
		{
			return myGrid;
		}

		public override void load( string path )
		{
			base.load( path );
			EgyptLevelBase levelObject = LevelObject.getLevelObject() as EgyptLevelBase;
			if (levelObject != null)
			{
				GridObject levelGo = levelObject.getGrid();
				levelGo.setUseHover(true);
				levelGo.setShowHover(true);
			}
		}

		/// <summary>
		/// Editor setup: a 1 by 1 hover with no acceptance grid and no cover, shown, with the grid
		/// visible.
		/// </summary>
		public override void prepareForEditor( int xSize, int ySize )
		{
			prepareGrid( xSize, ySize );
			getGrid().setHover( 1, 1,null,0);
			getGrid().setShowHover( true );
			getGrid().setVisible( true,false );
			getGrid().gameObject.name = "LEVEL_GRID";

			EgyptLevelBase levelObject = LevelObject.getLevelObject() as EgyptLevelBase;
			if (levelObject != null)
			{
				GridObject levelGo = levelObject.getGrid();
				levelGo.setUseHover(true);
				levelGo.setShowHover(true);
			}
		}



		public override void onLoaded()
		{
			getGrid().setUseHover(true);
			getGrid().setHover(1,1,null,0);

			if (SystemConstants.ShowLevelGrid)
				getGrid().setVisible(true,true);
			else
			{
				getGrid().setVisible(false, true);
			}

			getGrid().gameObject.name = "LEVEL_GRID";
		}

		public override void serialize( JsonSerializer serializer )
		{
			if (myGrid != null)
			{
				JsonSerializer jsonSerializer = serializer.addObject("grid");
				myGrid.serialize(jsonSerializer);
			}

			base.serialize( serializer );
		}

		protected override void prepareStructure( JsonSerializer serializer )
		{
			// A null serializer, as passed by prepareGrid, returns before the base class runs.
			if (serializer == null)
			{
				return;
			}
				
			base.prepareStructure( serializer );
			JsonSerializer gridSerializer = serializer.getObject("grid");
			if (gridSerializer != null)
			{
				myGrid = GridObject.createObject(myGridRotationAngle, myTileSizeX, myTileSizeY, myCellsOffset);
				addChild(myGrid);
				myGrid.unSerialize(gridSerializer);
				myGrid.gameObject.transform.localPosition = new Vector3(0, 0,-1* myScaleForZ + myScaleForZ/2);
			}


		}



	}





}

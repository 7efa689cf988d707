/*
 * Renders a rectangular cell grid as one sprite per cell plus a mesh collider, and tracks each
 * cell's type and the placed element covering it. buildMesh creates the sprites from myGridData's
 * size and marks every cell blocked; setCell then picks each sprite and its visibility from the
 * cell type. Placement takes two steps: setHover stores the footprint size, cover border and
 * optional acceptance layout, then acceptHover writes that footprint into the cell array at a
 * given index. freeCells reverts a rectangle to free cells. Saving delegates to GridData, and
 * loading rebuilds the mesh before reapplying the stored cell types.
 */
using ni;
using ni.game.based;
using ni.events;
using ni.serialization;
using UnityEngine;
using ni.game.based.grid;
using ni.utils.math;
using UnityEngine.EventSystems;

namespace game.grid
{
    [ExecuteInEditMode]
    public class GridObject : BaseObject
    {
        [SerializeField]
        public GridData myGridData = new GridData();
        public float tileSizeX = 0.1f;
        public float tileSizeY = 0.1f;

        /// <summary>
        /// One sprite per cell, in the same index order as myGridData.myCells.
        /// </summary>
        [SerializeField]
        public SpriteObject[] myElements;
        /// <summary>
        /// Element placed on each cell, or null, in the same indexing. buildMesh recreates it
        /// empty, and it is copied into myGridData when saving.
        /// </summary>
        public IGridHover[] myElementsOnGrid;

        /// <summary>
        /// GridData saves cell types as single decimal digits, so any new type value must stay
        /// below 10.
        /// </summary>
        public const int CELL_BLOCKED = 0;      // выделенная клетка, не доступная для застройки и обхода
        public const int CELL_ROAD = 1;         // выделенная клетка, разрешенная как для ходьбы так и для застройки
        public const int CELL_BUILDING_FREE = 2;// выделенная клетка, под застройку
        public const int CELL_BUILDING_BUSY = 3;// выделенная клетка, под застройку но уже с чем-то
        public const int CELL_ROAD_2 = 4;       // выделенная клетка, только под дорогу
        public const int CELL_ROAD_EXPENSIVE = 5; // выделенная клетка, только под дорогу (дорогая)

        /// <summary>
        /// Extra offset per cell, applied on both axes along the row-plus-column diagonal when
        /// sprites are positioned.
        /// </summary>
        public float coeff = 0;
        public float myRotateAngle = 0;

        public bool myAccepted;


        public ni.game.based.grid.GridMesh myGridMesh = new ni.game.based.grid.GridMesh();

        public bool myUseHover = false;
        public bool myIsShowHover = false;
        public EventRouter myEventRouter;
        public MeshCollider myCollider;

        public IGridHover myHoveredElementOnGrid;
        /// <summary>
        /// Footprint layout read by acceptHover, padded by setHover when a cover border is given;
        /// null makes every footprint cell count as CELL_BUILDING_FREE.
        /// </summary>
        public GridData myAcceptanceGrid;
        [SerializeField]
        public int myHoverX = 1;
        public int myHoverY = 1;

        public void setUseHover(bool isUseHover)
        {
            // Also switches the grid object active or inactive to match.
            myUseHover = isUseHover;
            setActive(myUseHover);
        }

        public bool isHoverUsed()
        {
            return myUseHover;
        }

        public void setShowHover(bool show)
        {
            myIsShowHover = show;
        }

        private int currentSelectedCellType = 0;

        public void setCellType(int selectedCellType)
        {
            // Only stored here, for getCurrentSelectedCellType.
            currentSelectedCellType = selectedCellType;
        }

        public bool isAccepted()
        {
            return myAccepted;
        }

        /// <summary>
        /// Подтверждение хувера
        /// </summary>
        /// <param name="elementOnGrid"> UiBuilding спрайт (визулизация элемента, который ставится, например UiBuilding) </param>
        /// <param name="cellIndex"> индекс, куда мы хотим поставить фигурку </param>
        public void acceptHover(IGridHover elementOnGrid, int cellIndex)
        {
            // Depends on setHover having run: the footprint size, myCoverGrid and myAcceptanceGrid
            // all come from it. When an acceptance grid is set, it must have at least myHoverX *
            // myHoverY cells.
            int size = myHoverX * myHoverY;
            int x = myHoverX;
            int y = myHoverY;

            // Shifts the anchor myCoverGrid rows up in index and myCoverGrid columns left. The
            // inner footprint then lands where it would with no border, and the border surrounds
            // it.
            int beginIndex = cellIndex + myGridData.size_x * myCoverGrid - myCoverGrid;

            for (int i = 0; i < size; i++)
            {
                // Layout row i / x goes to grid row (y - 1) - i / x below beginIndex's row, so the
                // footprint spans y rows toward lower indices. Example: size_x 10, a 2×2
                // footprint, no cover and cellIndex 25 give cells 15, 16, 25 and 26.
                int yCell = (y - 1) - i / x;
                int xCell = i % x;
                int index = beginIndex - myGridData.size_x * yCell + xCell;
                int visualGridType = myAcceptanceGrid != null ? myAcceptanceGrid.myCells[i] : CELL_BUILDING_FREE;
                int newType = CELL_BUILDING_BUSY;
                // Road cells in the layout become CELL_ROAD_2 and expensive road stays expensive.
                // Every other value, blocked included, becomes CELL_BUILDING_BUSY.
                switch (visualGridType)
                {
                    case CELL_ROAD:
                        newType = CELL_ROAD_2;
                        break;
                    case CELL_ROAD_EXPENSIVE:
                        newType = CELL_ROAD_EXPENSIVE;
                        break;
                }
                myGridData.myCells[index] = newType;

                setCell(index, newType);

                // newType is always one of these three, so every footprint cell records
                // elementOnGrid. Only busy cells also have their sprite deactivated, overriding
                // the visibility setCell just chose.
                if (newType == CELL_BUILDING_BUSY || newType == CELL_ROAD_2 || newType == CELL_ROAD_EXPENSIVE)
                {
                    myElementsOnGrid[index] = elementOnGrid;
                }
                if (newType == CELL_BUILDING_BUSY)
                {
                    myElements[index].setActive(false);
                }
            }
        }

        public void setHover(int x, int y, GridData acceptanceGrid = null, int coverGrid = 0)
        {
            // Clears myAccepted and stores the footprint, widened by the border on each side; for
            // example x = 2 with coverGrid = 1 gives myHoverX = 4.
            myAccepted = false;
            myAcceptanceGrid = acceptanceGrid;
            myCoverGrid = coverGrid;
            myHoverX = x + coverGrid * 2;
            myHoverY = y + coverGrid * 2;

            // Copies the layout into the middle of a larger grid whose border is
            // CELL_BUILDING_FREE. A 2×2 layout with coverGrid 1 becomes 4×4, and its cell 0 lands
            // at (1,1), index 5. The caller's GridData is left unchanged.
            if (coverGrid != 0 && acceptanceGrid != null)
            {
                GridData tmpAcceptGrid = new GridData();

                tmpAcceptGrid.size_x = myHoverX;
                tmpAcceptGrid.size_y = myHoverY;
                tmpAcceptGrid.myCells = new int[myHoverX * myHoverY];
                for (int i = 0; i < tmpAcceptGrid.myCells.Length; i++)
                {
                    tmpAcceptGrid.myCells[i] = CELL_BUILDING_FREE;
                }
                for (int i = 0; i < myAcceptanceGrid.myCells.Length; i++)
                {
                    int cellX = (i % myAcceptanceGrid.size_x + coverGrid);
                    int cellY = (i / myAcceptanceGrid.size_x + coverGrid);
                    int index = cellY * tmpAcceptGrid.size_x + cellX;
                    tmpAcceptGrid.myCells[index] = myAcceptanceGrid.myCells[i];
                }
                myAcceptanceGrid = tmpAcceptGrid;
            }
        }

        //создаем пустой game object и цепляем грид к нему, грид создаем полностью визуально - для создания клеток в редакторе
        // coeff - дополнительный размер клетки
        public static GridObject createObject(float rotateAngle, float tileSizeX, float tileSizeY, float cellsOffset = 0.0f)
        {
            // MeshFilter and MeshCollider are added here because buildMesh fetches both with
            // GetComponent.
            GameObject obj = new GameObject("GridObject", typeof(MeshFilter), typeof(MeshCollider));
            obj.transform.localPosition = new Vector3(0, 0, 400);
            GridObject gridObject = (GridObject)obj.AddComponent(typeof(GridObject));
            gridObject.myRotateAngle = rotateAngle;
            gridObject.tileSizeX = tileSizeX;
            gridObject.tileSizeY = tileSizeY;
            gridObject.coeff = cellsOffset;
            gridObject.setVisible(false);

            return gridObject;
        }

        private bool myRoadVisible = false;
        private bool myBuildingFreeVisible = true;


        public void setRoadVisible(bool visible)
        {
            myRoadVisible = visible;
        }

        public bool getRoadVisibility()
        {
            return myRoadVisible;
        }

        public void setBuildingFreeVisible(bool visible)
        {
            myBuildingFreeVisible = visible;
        }

        public bool getBuildingFreeVisibility()
        {
            return myBuildingFreeVisible;
        }

        /// <summary>
        /// Roads show only when myRoadVisible is set. Free, CELL_ROAD_2 and expensive-road cells
        /// share myBuildingFreeVisible, while blocked and busy cells never pass this check.
        /// </summary>
        private bool isCellVisible(int index)
        {
            if (myRoadVisible && myGridData.myCells[index] == CELL_ROAD)
            {
                return true;
            }
            if (myBuildingFreeVisible && myGridData.myCells[index] == CELL_BUILDING_FREE)
            {
                return true;
            }
            if (myBuildingFreeVisible && myGridData.myCells[index] == CELL_ROAD_2)
            {
                return true;
            }
            if (myBuildingFreeVisible && myGridData.myCells[index] == CELL_ROAD_EXPENSIVE)
            {
                return true;
            }
            return false;
        }

        public void setVisible(bool visible, bool invisibleOnRuntime = false)
        {
            // With invisibleOnRuntime, cells that isCellVisible rejects are hidden and the rest
            // follow visible; without it, every sprite follows visible regardless of type. Nothing
            // happens before myElements exists.
            if (myElements != null)
            {
                for (int i = 0; i < myElements.Length; i++)
                {
                    SpriteObject elem = myElements[i];
                    if (invisibleOnRuntime && !isCellVisible(i))
                    {
                        elem.setActive(false);
                    }
                    else
                    {
                        elem.setActive(visible);
                    }
                }
            }
        }

        public void buildMesh(int xSize, int ySize)
        {
            // The six cell sprites are loaded before building, because buildMesh() ends by calling
            // setCell on every cell.
            myBlockedSprite = Core.resourceManager.getCommonResource<Sprite>("Textures/grid/blocked").resObject;
            myRoadSprite = Core.resourceManager.getCommonResource<Sprite>("Textures/grid/road").resObject;
            myBuildingFreeSprite =
                Core.resourceManager.getCommonResource<Sprite>("Textures/grid/building_free").resObject;
            myBuildingBusySprite =
                Core.resourceManager.getCommonResource<Sprite>("Textures/grid/building_busy").resObject;
            myRoad2Sprite = Core.resourceManager.getCommonResource<Sprite>("Textures/grid/road2").resObject;
            myRoad3Sprite = Core.resourceManager.getCommonResource<Sprite>("Textures/grid/road3").resObject;


            myGridData.size_x = xSize;
            myGridData.size_y = ySize;
            // Zero tile sizes default to 0.2275, while coeff always becomes 0.11375 and the angle
            // −45°, replacing whatever createObject stored.
            if (tileSizeX == 0)
            {
                tileSizeX = 227.5f / 1000f;
            }
            if (tileSizeY == 0)
            {
                tileSizeY = 227.5f / 1000f;
            }
            coeff = 113.75f / 1000f;
            myRotateAngle = -45;

            buildMesh();
            transform.localRotation = Quaternion.Euler(0, 0, myRotateAngle);
        }

        protected override void onCreated()
        {
            // Does not load the cell sprites itself; setCell uses whatever buildMesh(int, int)
            // loaded earlier on this object.
            buildMesh();
            transform.localRotation = Quaternion.Euler(0, 0, myRotateAngle);
        }

        public override void serialize(JsonSerializer serializer)
        {
            // Handing myElementsOnGrid to the data first makes occupied cells save as
            // CELL_BUILDING_FREE.
            myGridData.myElementsOnGrid = myElementsOnGrid;
            myGridData.serialize(serializer);
        }

        protected override void _unSerializeImpl(JsonSerializer serializer, bool callOnCreate)
        {
            // buildMesh(int, int) resets every cell's sprite to CELL_BLOCKED, so the loaded types
            // are reapplied afterwards. The hover flag then decides whether the object is active.
            myGridData.unSerialize(serializer);
            buildMesh(myGridData.size_x, myGridData.size_y);

            for (int i = 0; i < myGridData.myCells.Length; i++)
            {
                setCell(i, myGridData.myCells[i]);
            }

            setActive(myUseHover);
        }

        public bool isCellOfBuildingForClicking()
        {
            // Needs currentSelectedCell to hold a valid index, and it starts at -1. Returns true
            // for any cell that is not one of the three road types.
            return myGridData.myCells[currentSelectedCell] != CELL_ROAD &&
                   myGridData.myCells[currentSelectedCell] != CELL_ROAD_2 &&
                   myGridData.myCells[currentSelectedCell] != CELL_ROAD_EXPENSIVE;
        }

        public float getHoverCenterX()
        {
            return myHoverCenterX;
        }

        public float getHoverCenterY()
        {
            return myHoverCenterY;
        }

        public void highlightHover(int cellIndex)
        {
            myJustShowHoverIndex = cellIndex;
            myJustShowHover = true;
            Debug.LogError("myJustShowHover: " + myJustShowHover);
            setShowHover(true);
        }

        public int currentSelectedCell = -1;
        /// <summary>
        /// Border width from the last setHover, read by acceptHover.
        /// </summary>
        public int myCoverGrid;
        public int myJustShowHoverIndex = -1;

        private Sprite myBlockedSprite;
        private Sprite myRoadSprite;
        private Sprite myBuildingFreeSprite;
        private Sprite myBuildingBusySprite;
        private Sprite myRoad2Sprite;
        private Sprite myRoad3Sprite;


        public float myHoverCenterX;
        public float myHoverCenterY;


        public bool myJustShowHover;

        /// <summary>
        /// One material shared by every cell sprite, created on the first setCell; blinkCells needs
        /// it to exist.
        /// </summary>
        private Material myMaterial;
        private Color myMaterialColor;

        public void blinkCells(bool blink)
        {
            // true saves the current _Color and sets opaque white; false restores the saved color,
            // so calls pair as true, then false.
            if (blink)
            {
                myMaterialColor = myMaterial.GetColor("_Color");
                myMaterial.SetColor("_Color", new Color(1f, 1f, 1f, 1f));
            }
            else if (!blink)
            {
                myMaterial.SetColor("_Color", myMaterialColor);
            }
        }

        //визуал клетки
        private void setCell(int tileIndex, int type)
        {
            // Cells cannot be drawn before buildMesh has filled myElements, so calls made earlier
            // change nothing.
            if (null == myElements)
            {
                return;
            }

            if (myMaterial == null)
            {
                myMaterial = new Material(Shader.Find("Sprites/Default"));
            }
            SpriteObject elem = myElements[tileIndex];
            elem.getRenderer().sharedMaterial = myMaterial;
            bool visible = true;
            Sprite sprite = null;
            // Blocked cells are always hidden. Every other known type shows only when
            // SystemConstants.ShowLevelGrid is set, and an unknown type leaves a visible sprite
            // with no image.
            switch (type)
            {
                case CELL_BLOCKED:
                    sprite = myBlockedSprite;
                    visible = false;
                    break;
                case CELL_ROAD:
                    sprite = myRoadSprite;
                    visible = SystemConstants.ShowLevelGrid;
                    break;
                case CELL_BUILDING_FREE:
                    sprite = myBuildingFreeSprite;
                    visible = SystemConstants.ShowLevelGrid;
                    break;
                case CELL_BUILDING_BUSY:
                    sprite = myBuildingBusySprite;
                    visible = SystemConstants.ShowLevelGrid;
                    break;
                case CELL_ROAD_2:
                    sprite = myRoad2Sprite;
                    visible = SystemConstants.ShowLevelGrid;
                    break;
                case CELL_ROAD_EXPENSIVE:
                    sprite = myRoad3Sprite;
                    visible = SystemConstants.ShowLevelGrid;
                    break;
            }

            elem.setActive(visible);
            elem.setSprite(sprite);
        }

        private void buildMesh()
        {
            // Replaces the sprite and element arrays, dropping anything placed before, and ends by
            // registering the collider for hover.
            myEventRouter = Core.eventRouter;

            int size = myGridData.size_x * myGridData.size_y;
            myElements = new SpriteObject[size];
            myElementsOnGrid = new IGridHover[size];

            myGridMesh.buildMesh(myGridData.size_x, myGridData.size_y, tileSizeX, tileSizeY, coeff);

            int wCells = myGridData.size_x;
            int hCells = myGridData.size_y;

            // Rows outer and columns inner, so ind = j * size_x + i matches the order of myCells.
            for (int j = 0; j < hCells; j++)
            {
                for (int i = 0; i < wCells; i++)
                {
                    // Coordinates are centred on the grid middle, and each cell is pushed by coeff
                    // times (x + y) on both axes. With 10×10 cells, tile 0.2275 and coeff 0.11375,
                    // cell (0,0) has x = y = -5 and k = -10, so collider_x = -2.275. Its sprite
                    // sits at -2.0475 on each axis before rounding.
                    float x = (i - wCells / 2f);
                    float y = (j - hCells / 2f);
                    float k = (x + y);
                    float collider_x = (x * tileSizeX + k * coeff);
                    float collider_y = (y * tileSizeY + k * coeff);
                    if (j < myGridData.size_y && i < myGridData.size_x)
                    {
                        int ind = j * myGridData.size_x + i;
                        SpriteObject obj = createObject<SpriteObject>();
                        obj.addComponent<SpriteRenderer>();

                        // This large negative order draws cells beneath sprites with a higher
                        // order in the same sorting layer.
                        obj._setSortingOrderWithCaching(-29999);
                        obj.transform.localRotation = Quaternion.Euler(0, 0, 45);

                        myElements[ind] = obj;
                        addChild(obj);

                        float spriteOffsetX = (collider_x + tileSizeX / 2 + coeff);
                        spriteOffsetX = NIMathUtils.round3digits(spriteOffsetX);
                        float spriteOffsetY = (collider_y + tileSizeY / 2 + coeff);
                        spriteOffsetY = NIMathUtils.round3digits(spriteOffsetY);
                        obj.transform.localPosition = new Vector3(spriteOffsetX, spriteOffsetY, 0);
                        // Every new cell starts as CELL_BLOCKED, which hides it until a real type
                        // is applied.
                        setCell(ind, CELL_BLOCKED);
                    }
                }
            }

            MeshFilter meshFilter = GetComponent<MeshFilter>();
            myCollider = GetComponent<MeshCollider>();

            // The same mesh feeds both rendering and the collider used for hover hits.
            meshFilter.mesh = myGridMesh.getMesh();
            myCollider.sharedMesh = myGridMesh.getMesh();

            registerHoverCollider(myCollider);
        }

        public int getCurrentSelectedCellIndex()
        {
            return currentSelectedCell;
        }

        public int getCurrentSelectedCellType()
        {
            return currentSelectedCellType;
        }

        public void freeCells(int cellIndex, int x, int y)
        {
            // Uses acceptHover's layout without a cover border: cellIndex is the leftmost cell of
            // the highest-index row, and the rectangle extends y - 1 rows toward lower indices.
            // setCell re-enables sprites that acceptHover hid for busy cells.
            int size = x * y;
            for (int i = 0; i < size; i++)
            {
                int index = cellIndex - myGridData.size_x * ((y - 1) - (i / x)) + (i % x);

                myGridData.myCells[index] = CELL_BUILDING_FREE;
                setCell(index, CELL_BUILDING_FREE);
                myElementsOnGrid[index] = null;
            }
        }
    }
}

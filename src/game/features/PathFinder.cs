/*
 * Grid A* search for roads. EgyptPathNode wraps one cell of a shared cell-type array and turns the
 * cell's type into passability and a step weight. PathFinder forbids diagonal steps and charges
 * each step the weight of the cell it enters.
 */
using ni.algo.pathfinding;
using ni.algo;
using ni.utils;

namespace game.features
{
    public class EgyptPathNode : IPathNode
    {
        public int index;
        public int x;
        public int y;
        /// <summary>
        /// The whole grid's cell-type array is held by reference, and the node reads only its own
        /// index.
        /// </summary>
        private int[] cellTypes;
        public UnityEngine.Vector2 myPoint = UnityEngine.Vector2.zero;

        public EgyptPathNode( int[] cellTypes, int index, int x, int y, UnityEngine.Vector2 point )
        {
            this.cellTypes = cellTypes;
            this.index = index;
            myPoint = point;
            this.x = x;
            this.y = y;
        }

        /// <summary>
        /// Weights rank cell types from cheapest to dearest: default 0.1, ROAD_2 100, BUILDING_FREE
        /// 100000, ROAD_EXPENSIVE 1000000. Entering one ROAD_2 cell costs as much as 1000 default
        /// steps.
        /// </summary>
        public float getWeight()
        {
            switch (cellTypes[index])
            {
                case grid.GridObject.CELL_ROAD_EXPENSIVE:
                    return 1000000f;
                case grid.GridObject.CELL_BUILDING_FREE:
                    return 100000f;
                case grid.GridObject.CELL_ROAD_2:
                    return 100f;
                default:
                    return 0.1f;
            }
        }

        /// <summary>
        /// Only ROAD_2 cells count as passable for work, a narrower set than isPassable.
        /// </summary>
        public bool isPassableForWork()
        {
            return ( cellTypes[ index ] == grid.GridObject.CELL_ROAD_2 );
        }

        public bool isPassable()
        {
            return ( ( cellTypes[ index ] == grid.GridObject.CELL_ROAD ) || ( cellTypes[ index ] == grid.GridObject.CELL_ROAD_2 )
                || (cellTypes[index] == grid.GridObject.CELL_BUILDING_FREE) || (cellTypes[index] == grid.GridObject.CELL_ROAD_EXPENSIVE));
        }
    }

    public class PathFinder : AStar<EgyptPathNode>
    {
        public PathFinder( EgyptPathNode[,] grid ) : base( grid )
        {
        }

        /// <summary>
        /// A diagonal step costs float.MaxValue, so paths move only along rows and columns; a
        /// straight step costs the weight of the node entered.
        /// </summary>
        protected override float neighborDistance( PathNode startNode, PathNode endNode )
        {
            if ( ( startNode.X != endNode.X ) && ( startNode.Y != endNode.Y ) )
            {
                return float.MaxValue;
            }
            return endNode.UserData.getWeight();
        }
    }
}

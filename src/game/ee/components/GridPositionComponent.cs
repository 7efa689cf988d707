/*
 * Holds an integer cell index for an entity, found through its own type index.
 */
using ni.ee;
using UnityEngine;

namespace game.ee.components
{
    public class GridPositionComponent : EntityComponent
    {
        public static int index = ComponentType.getFor(typeof(GridPositionComponent)).getIndex();
        public int myCurrentCell;
        public GridPositionComponent() {}
    }
}

/*
 * Event pairing a GridObject with a cancelled flag.
 */
using ni.events;

namespace game.grid
{
    public class ClickHoverEvent : AbstractEvent
    {
        public GridObject myGrid;
        public bool CANCELED;

        public ClickHoverEvent(GridObject grid, bool isCanceled)
        {
            myGrid = grid;
            CANCELED = isCanceled;
        }
    }
}

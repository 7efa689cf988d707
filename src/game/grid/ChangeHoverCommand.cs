/*
 * Event carrying X and Y, a show flag, an optional GridData layout and a CoverGrid value;
 * unspecified arguments default to false, null and 0.
 */
using ni.events;
using ni.serialization;
using ni.game.based;

namespace game.grid
{
    /// <summary>
    /// Тригерит изменения Hover на гриде
    /// </summary>
    public class ChangeHoverCommand : AbstractEvent
    {
        public int X;
        public int Y;
        public bool SHOW;
        public GridData GRID_DATA;
        public int CoverGrid;

        public ChangeHoverCommand(
            int x,
            int y,
            bool show = false,
            GridData gridData = null,
            int coverGrid = 0)
        {
            X = x;
            Y = y;
            SHOW = show;
            GRID_DATA = gridData;
            CoverGrid = coverGrid;
        }
    }
}

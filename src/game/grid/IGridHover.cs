/*
 * Declares callbacks for a pointer entering, clicking a cell index, and leaving.
 */
namespace game.grid
{
	public interface IGridHover
	{
		void onEnter();
		void onClick(int cellIndex);
		void onLeave();
	}
}

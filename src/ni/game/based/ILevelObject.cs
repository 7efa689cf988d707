/*
 * Level contract: save and load by path, prepare an editor grid of given x and y sizes, and expose
 * background, grid and foreground layers.
 */
namespace ni.game.based
{
	public interface ILevelObject
	{
		void save(string path);
		void load(string path);
		void loadFromFile(string path);
		void prepareForEditor(int xSize, int ySize);
		DisplayObject getBackgroundLayer();
		DisplayObject getGridLayer();
		DisplayObject getForegroundLayer();
	}
}

/*
 * Tests Core.levelManager loading a window file into the window manager. The helper writes JSON to
 * Assets/Resources/Common/<path>.txt under the working folder, loads it through loadLevelOrWindow
 * and deletes the file. The tests listen on Core.eventRouter: the first checks the loaded event,
 * the window on top, its name, size and child; the second puts a level in the main layer first and
 * checks that loading the window unloads it once.
 */
using System.IO;
using ni;
using ni.events;
using ni.game.based;
using ni.ui;
using Xunit;

namespace Program.Tests
{
	/// <summary>
	/// The level manager loading a window file (written here under the working folder, where the
	/// game reads Assets/Resources/Common) into the window manager, and the events it fires.
	/// </summary>
	public class LevelManagerTests
	{
		/// <summary>
		/// A window 4 by 2 with one DisplayObject named "panel" at x 1.5 in the foreground; the
		/// first test asserts these values.
		/// </summary>
		private const string WINDOW = "{ \"properties\": { \"window.size.x\": 4.0, \"window.size.y\": 2.0 },"
			+ " \"background\": {}, \"gridground\": {},"
			+ " \"foreground\": { \"children\": [ { \"class\": \"ni.game.based.DisplayObject\", \"name\": \"panel\","
			+ " \"transform.position.x\": 1.5 } ] } }";

		/// <summary>
		/// Writes the window file, loads it through loadLevelOrWindow and deletes the file again.
		/// </summary>
		private static void loadWindow(string path)
		{
			string file = "Assets/Resources/Common/" + path + ".txt";
			// The path contains folders, so they are created before the file is written.
			Directory.CreateDirectory(Path.GetDirectoryName(file));
			File.WriteAllText(file, WINDOW);
			try
			{
				Core.levelManager.loadLevelOrWindow(path, 0);
			}
			finally
			{
				File.Delete(file);
			}
		}

		[Fact]
		public void WindowFileIsLoadedIntoTheMainLayer()
		{
			string path = "Data/Windows/LevelManagerTestWindow";
			UIWindowLoadedEvent loaded = null;
			IListenerHolder listener = Core.eventRouter.registerListener<UIWindowLoadedEvent>(evt => loaded = evt);

			loadWindow(path);
			listener.unlisten();

			Assert.NotNull(loaded);
			Assert.Equal(path, loaded.windowPath);
			Assert.Same(loaded.windowObject, Core.windowManager.getWindowOnTop());
			// The window object's name is the path with each slash turned into an underscore.
			Assert.Equal("Data_Windows_LevelManagerTestWindow", loaded.windowObject.name);
			Assert.Equal(4f, loaded.windowObject.getWindowSize().x);
			DisplayObject panel = loaded.windowObject.getChildByName<DisplayObject>("panel");
			Assert.Equal(1.5f, panel.transform.localPosition.x);
		}

		[Fact]
		public void LoadingAWindowUnloadsTheLevel()
		{
			LevelObject level = LevelObject.createLevelObject(typeof(LevelObject));
			// Putting the level in the main layer is what makes the window load below unload it.
			Core.windowManager.addWindow(level, WindowType.Main);
			int unloaded = 0;
			IListenerHolder listener = Core.eventRouter.registerListener<LevelUnLoadedEvent>(evt => unloaded++);

			loadWindow("Data/Windows/LevelManagerTestWindow2");
			listener.unlisten();

			Assert.Equal(1, unloaded);
			Assert.Null(LevelObject.getLevelObject());
			Assert.Equal("Data_Windows_LevelManagerTestWindow2", Core.windowManager.getWindowOnTop().name);
		}
	}
}

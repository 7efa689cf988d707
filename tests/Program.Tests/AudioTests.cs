using Xunit;

namespace Program.Tests
{
	/// <summary>
	/// Music and sounds go through AudioManager to the engine's audio sources; the tree shows what
	/// each source holds.
	/// </summary>
	public class AudioTests
	{
		[Fact]
		public void LevelPlaysItsMusicAndTheDesertLoopsAndTheMapTakesThemBack()
		{
			PlayerRun player = new PlayerRun();
			player.setSysConfig("ShowHints", "false");
			player.run("frames 240", "type Tester", "key Return", "frames 30", "click StandardModePlay", "frames 120",
				"click level1", "frames 120", "click NextButton", "frames 30", "click NextButton", "frames 300", "tree",
				"key Escape", "frames 30", "click GotoMapButton", "frames 30", "click action_button", "frames 120", "tree", "quit");

			string level = player.after("tree");
			level = level.Substring(0, level.IndexOf("\n> ", 1));
			// levels 1 to 13 play DN; the menu music fades out and its source goes
			Assert.Contains("Music: DN [AudioSource(DN, volume 0.5, playing)]", level);
			Assert.Contains("Music: music60 []", level);
			Assert.Contains("Background Music: ambient 1 [AudioSource(ambient 1, volume 0.5, playing)]", level);
			Assert.Contains("Background Music: wind sand [AudioSource(wind sand, volume 0.5, playing)]", level);

			string map = player.after("tree", 2);
			Assert.Contains("Data_Windows_map [UIWindowMapObject]", map);
			Assert.Contains("Music: music60 [AudioSource(music60, volume 0.5, playing)]", map);
			Assert.Contains("Music: DN []", map);
			Assert.DoesNotContain("Background Music", map);
		}
	}
}

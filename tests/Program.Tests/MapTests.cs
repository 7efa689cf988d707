/*
 * Checks the level map before any win: the tooltips for features that open later, the hidden
 * second level, and the briefing that leads into the first level. A second test does the same for
 * the Collector's edition extra map. Trees.nth is shared with the other test classes and cuts one
 * tree's text out of the output.
 */
using Xunit;

namespace Program.Tests {
	// The n-th `tree` of a run, up to the next command.
	internal static class Trees {
		public static string nth(PlayerRun player, int n) {
			string rest = player.after("tree", n);
			// The tree's text runs until the next echoed script line, which starts with '> ' at a
			// line start. If there is none, the tree runs to the end of the output.
			int end = rest.IndexOf("\n> ", 1, System.StringComparison.Ordinal);
			return end < 0 ? rest : rest.Substring(0, end);
		}
	}

	public class MapTests {
		[Fact]
		public void MapShowsTheReachedLevelAndItsBriefingLeadsIntoIt() {
			PlayerRun player = new PlayerRun();
			player.run("frames 240", "type Alice", "key Return", "frames 30", "click StandardModePlay", "frames 60",
				"click ScienceButton", "frames 10", "tree", "click PyramidButton", "frames 10", "tree",
				"click level2", "click level1", "frames 90", "tree", "click NextButton", "frames 10", "tree",
				"click NextButton", "frames 120", "tree", "quit");

			string map = Trees.nth(player, 1);
			Assert.Contains("horizontalBarText [TextObject, TextMesh(\"Levels passed: 0 of 2\")", map);
			// Science and the pyramid open in later levels: a click shows why.
			Assert.Contains("TooltipText [TextObject, TextMesh(\"Science opens in a later\\nlevel\")", map);
			Assert.Contains("TooltipText [TextObject, TextMesh(\"The pyramid opens in a\\nlater level\")", Trees.nth(player, 2));
			Assert.DoesNotContain("ErrorWindow", player.Output);
			Assert.Contains("level1 [NIButton, BoxCollider, SpriteRenderer]", map);
			// Not reached yet: the level is hidden, so it cannot be chosen.
			Assert.Contains("level2 (inactive)", map);
			// The player logs the failed click on level2, and the script goes on to click level1.
			Assert.Contains("click: no active GameObject named 'level2'", player.Output);
			Assert.Contains("Text [TextObject, TextMesh(\"Architect, my people need homes. Build a hut by the road.\")", Trees.nth(player, 3));
			// The third tree is the briefing, and the level itself is not loaded yet.
			Assert.DoesNotContain("Data_Levels_level001", Trees.nth(player, 3));
			Assert.Contains("Text [TextObject, TextMesh(\"It will be done, my Pharaoh. Workers are on their way.\")", Trees.nth(player, 4));
			string level = Trees.nth(player, 5);
			Assert.DoesNotContain("Data_Windows_BriefingScreen", level);
			Assert.Contains("Data_Levels_level001 [EgyptLevel]", level);
			Assert.Contains("taskText0 [TextObject, TextMesh(\"Build huts: 1\")", level);
		}

		[Fact]
		public void ExtraMapOfTheCollectorsEditionLeadsIntoTheExtraLevel() {
			PlayerRun player = new PlayerRun();
			// In debug with cheats the extra levels are open without the standard ones passed.
			player.setSysConfig("CollectorsEdition", "true", "DebugMode", "true", "CheatMode", "true");
			player.run("frames 240", "type Alice", "key Return", "frames 30", "click ExtraModePlay", "frames 60", "tree",
				"click level1", "frames 120", "tree", "quit");

			Assert.Contains("Data_Windows_mapExtra [UIWindowMapObject]", Trees.nth(player, 1));
			// The action name shows the extra map's level1 started the first extra level.
			Assert.Contains("Action: PLAY_GAME_EXTRA1", player.Output);
			string level = Trees.nth(player, 2);
			Assert.Contains("Data_LevelsExtra_levelExtra001 [EgyptLevel]", level);
			Assert.Contains("taskText0 [TextObject, TextMesh(\"Build huts: 1\")", level);
		}
	}
}

/*
 * Opens the pause box in the first level and tries each way out of it in turn: continue, options,
 * replay, go to map and main menu. Replay and go to map each ask first, and action_button answers
 * yes. The asserts check that the level left by checking that its node is missing from the
 * following tree.
 */
using Xunit;

namespace Program.Tests {
	public class PauseTests {
		[Fact]
		public void PauseBoxContinuesOpensOptionsReplaysGoesToMapAndToTheMenu() {
			PlayerRun player = new PlayerRun();
			// Hints off first, so no tutorial holds the level.
			player.run("frames 240", "type Alice", "key Return", "frames 30", "click OptionsButton", "frames 30",
				"click hintsCheckbox", "frames 10", "click BackButton", "frames 30", "click StandardModePlay", "frames 60",
				"click level1", "frames 90", "click NextButton", "frames 10", "click NextButton", "frames 120",
				"click PauseButton", "frames 30", "tree", "click ContinueButton", "frames 30", "tree",
				"key Escape", "frames 30", "click OptionsButton", "frames 30", "tree", "click BackButton", "frames 30",
				"click ReplayButton", "frames 30", "tree", "click action_button", "frames 90", "tree",
				"click NextButton", "frames 10", "click NextButton", "frames 120",
				"click PauseButton", "frames 30", "click GotoMapButton", "frames 30", "tree", "click action_button", "frames 90", "tree",
				"click level1", "frames 90", "click NextButton", "frames 10", "click NextButton", "frames 120",
				"click PauseButton", "frames 30", "click MainMenuButton", "frames 90", "tree", "quit");

			Assert.Contains("Data_Windows_PauseGameBoxStandard [UIWindowPauseObject", Trees.nth(player, 1));
			// Continue closes the box.
			Assert.DoesNotContain("Data_Windows_PauseGameBoxStandard", Trees.nth(player, 2));
			// The third tree follows Escape and then OptionsButton.
			Assert.Contains("Data_Windows_OptionsBox [UIWindowOptionsBox", Trees.nth(player, 3));
			Assert.Contains("firstText [TextObject, TextMesh(\"Start the level again?\")", Trees.nth(player, 4));
			// Yes: the level starts again from its briefing.
			Assert.Contains("Data_Windows_BriefingScreen [UIWindowBriefing", Trees.nth(player, 5));
			Assert.DoesNotContain("Data_Levels_level001", Trees.nth(player, 5));
			Assert.Contains("firstText [TextObject, TextMesh(\"Leave the level and go to the map?\")", Trees.nth(player, 6));
			// After going to the map, the level node is gone from the tree.
			Assert.Contains("Data_Windows_map [UIWindowMapObject]", Trees.nth(player, 7));
			Assert.DoesNotContain("Data_Levels_level001", Trees.nth(player, 7));
			string menu = Trees.nth(player, 8);
			Assert.Contains("Data_Windows_mainMenuStandard [MainMenuWindow", menu);
			Assert.DoesNotContain("Data_Levels_level001", menu);
		}
	}
}

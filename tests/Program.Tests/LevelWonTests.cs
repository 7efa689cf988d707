/*
 * Drives the player through whole levels by script and checks what a win leaves behind: the win
 * popup, the saved profile, the map and the next level. Each test builds a PlayerRun, runs a
 * script of clicks, keys and frame waits, then reads the captured output through Trees.nth and
 * PlayerRun.after, which count `tree` commands from 1. The second test runs the same PlayerRun
 * twice, so the second run starts from the progress the first one saved.
 */
using System.IO;
using ni.user;
using Xunit;

namespace Program.Tests {
	public class LevelWonTests {
		[Fact]
		public void BuildingTheHutWinsTheLevelAndTheMapPlaysTheNext() {
			PlayerRun player = new PlayerRun();
			// Multiclick is the timed mode: the popup shows the time. (843, 578) is a free cell above the road.
			player.run("frames 240", "type Alice", "key Return", "frames 30", "click MulticlickMode", "frames 60",
				"click level1", "frames 90", "click NextButton", "frames 10", "click NextButton", "frames 120",
				"click hutButton", "frames 30", "click 843 578", "frames 30", "click 843 578", "frames 1500", "tree",
				"click map_button", "frames 90", "tree", "click PlayButton", "frames 120", "tree", "quit");

			// This is checked in the whole output, because the line comes before the first tree
			// and Trees.nth would cut it off.
			Assert.Contains("LEVEL COMPLETED FOR: ", player.Output);
			string popup = Trees.nth(player, 1);
			Assert.Contains("Data_Windows_LevelWinPopup [UIWindowLevelWinObject", popup);
			// The escaped brackets and parenthesis are regex syntax. The single last digit means
			// only times from 00:00:00 to 00:00:09 match.
			Assert.Matches("levelTime \\[TextObject, TextMesh\\(\"Time: 00:00:0[0-9]\"\\)", popup);
			Assert.Contains("star0 [SpriteObject, SpriteRenderer]", popup);
			Assert.Contains("star2 [SpriteObject, SpriteRenderer]", popup);
			Assert.Contains("global.all.created.counter [TextObject, TextMesh(\"Buildings: 1\")", popup);
			string saves = Path.Combine(player.AppData, "EgyptCity", "SE");
			// The save is stored encrypted. decrypt turns it back into JSON, which the asserts
			// search as plain text, and Trim first drops surrounding whitespace.
			string profile = new UserProfile().decrypt(File.ReadAllText(Path.Combine(saves, "profile0.txt")).Trim());
			Assert.Contains("\"multiclick_COMPLETED_LEVEL_1\": true", profile);
			Assert.Contains("\"multiclick_COINS_LEVEL_1\": 3", profile);
			string map = Trees.nth(player, 2);
			// With one of two levels passed, level2 is now active, unlike on a fresh map.
			Assert.Contains("horizontalBarText [TextObject, TextMesh(\"Levels passed: 1 of 2\")", map);
			Assert.Contains("level1 [NIButton, BoxCollider, SpriteRenderer]", map);
			Assert.Contains("level2 [NIButton, BoxCollider, SpriteRenderer]", map);
			string next = Trees.nth(player, 3);
			// The third tree follows PlayButton on the map, so the next level is already loaded.
			Assert.Contains("Data_Levels_level002 [EgyptLevel]", next);
			Assert.Contains("taskText1 [TextObject, TextMesh(\"Reach a population of 10\")", next);
		}

		// Level 2 is the last standard level: its continue button goes to the main menu. In the Collector's
		// edition that opens the extra levels, with their unlock shown once behind a fog that takes the clicks. Both
		// levels won, the standard map's Pyramid button opens the pyramid box without debug.
		[Fact]
		public void LastLevelGoesToTheMenuWhereTheCollectorsEditionOpensTheExtraLevels() {
			PlayerRun player = new PlayerRun();
			// Config changes go into a copied Assets folder, and every later run of this PlayerRun
			// uses that copy.
			player.setSysConfig("CollectorsEdition", "true", "DebugMode", "true", "CheatMode", "true");
			// The cheat (Left Alt F) completes a level.
			player.run("frames 240", "type Alice", "key Return", "frames 30", "click StandardModePlay", "frames 120",
				"click level1", "frames 100", "click NextButton", "frames 30", "click NextButton", "frames 300",
				"hold LeftAlt", "key F", "release LeftAlt", "frames 900", "click continue_button", "frames 200",
				"hold LeftAlt", "key F", "release LeftAlt", "frames 900", "click continue_button", "frames 200", "tree", "quit");

			// The action line shows which way the continue button went, and the tree shows where
			// it landed.
			Assert.Contains("[core] Action: GOTO_MENU", player.Output);
			Assert.Contains("Data_Windows_mainMenu [MainMenuWindow", player.after("tree"));
			Assert.DoesNotContain("ErrorWindow", player.Output);

			// With debug and cheats off, what follows rests on the two wins saved by the first
			// run.
			player.setSysConfig("DebugMode", "false", "CheatMode", "false");
			player.run("frames 200", "tree", "click ExtraModePlay", "frames 200", "tree", "click ExtraModePlay", "frames 60", "tree",
				"click BackButton", "frames 60", "click StandardModePlay", "frames 120", "click PyramidButton", "frames 60", "tree", "quit");

			string unlocking = Trees.nth(player, 1);
			Assert.Contains("Data_Windows_FogScreen [FogScreen, BoxCollider]", unlocking);
			Assert.Contains("Collector_lock_btn [NIButton", unlocking);
			// The slice runs from the first ExtraModePlay click up to the next tree. No
			// buttonClick action inside it means the fog took the click.
			Assert.DoesNotContain("Action: buttonClick", player.after("click ExtraModePlay").Substring(0, player.after("click ExtraModePlay").IndexOf("> tree")));
			string unlocked = Trees.nth(player, 2);
			Assert.DoesNotContain("FogScreen", unlocked);
			// The lock button stays in the tree, but as inactive.
			Assert.Contains("Collector_lock_btn (inactive)", unlocked);
			Assert.Contains("Data_Windows_mapExtra [UIWindowMapObject]", Trees.nth(player, 3));
			// The fourth tree follows PyramidButton on the standard map.
			Assert.Contains("Data_Windows_pyramid [", Trees.nth(player, 4));
		}
	}
}

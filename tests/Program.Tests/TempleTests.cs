using Xunit;

namespace Program.Tests {
	public class TempleTests {
		// Level 2's script opens the gods' question scroll: read, it pays its gold, then the gods' message box opens
		// and, closed, gives the Ankh. Back on the map the temple shows the amulet found; the coins buy a science and
		// a pyramid part, a part or a science dearer than the coins left is refused with a tooltip (a right click
		// only moves the pointer there), and each purchase is kept in the profile at once.
		[Fact]
		public void GodBoxGivesGoldAndAnAmuletAndCoinsBuyScienceAndPyramid() {
			PlayerRun player = new PlayerRun();
			player.setSysConfig("DebugMode", "true", "CheatMode", "true");
			player.run("frames 240", "type Tester", "key Return", "frames 60", "click StandardModePlay", "frames 120",
				"click level2", "frames 400", "click CloseButton", "frames 10", "tree",
				"click questionScroll", "frames 120", "tree", "click 872 490", "frames 60", "tree",
				"click OK_btn", "frames 60", "tree", "quit");

			Assert.Contains("Data_Windows_GodBoxQuestion [UIWindowGodBox", player.after("tree"));
			Assert.Contains("[core] Action: questionScroll:Clicked", player.after("click questionScroll"));
			string read = player.after("tree", 2);
			Assert.Contains("goldCoins [TextObject, TextMesh(\"150\")", read);
			Assert.Contains("gold [TextObject, TextMesh(\"550\")", read);
			Assert.Contains("messageText [TextObject, TextMesh(\"The gods are watching over your city\")", player.after("tree", 3));
			Assert.Contains("\"standard_FOUND_AMULET_ankh\": true", player.after("click OK_btn"));
			Assert.Contains("AmuletFoundText [TextObject, TextMesh(\"You found the Ankh!\")", player.after("tree", 4));

			player.run("frames 240", "click StandardModePlay", "frames 120", "hold LeftAlt", "key R", "release LeftAlt", "frames 5",
				"click ScienceButton", "frames 60", "click explore_button0", "frames 30", "tree", "click 164 872", "frames 30",
				"click PyramidButton", "frames 60", "click itm_0_btn", "frames 30", "rclick itm_8_btn", "frames 200", "tree",
				"click 164 872", "frames 30", "click ScienceButton", "frames 60", "click tab_button2", "frames 30",
				"rclick explore_button1", "frames 60", "tree",
				"click 164 872", "frames 30", "click TempleButton", "frames 60", "tree", "quit");

			string science = player.after("tree");
			Assert.Contains("explored_text0 [TextObject, TextMesh(\"Explored\")", science);
			Assert.Contains("explore_button0 (inactive)", science);
			string pyramid = player.after("tree", 2);
			Assert.Contains("itm_0_1 [SpriteObject", pyramid);
			Assert.Contains("itm_8_1 (inactive)", pyramid);
			Assert.Contains("digit_build_text [TextObject, TextMesh(\"1/9\")", pyramid);
			Assert.Contains("TooltipText [TextObject, TextMesh(\"Not enough coins\")", pyramid);
			Assert.Contains("TextTooltip [TextTooltip]", player.after("tree", 3));
			string explored = player.after("click explore_button0");
			explored = explored.Substring(0, explored.IndexOf("> click PyramidButton"));
			Assert.Contains("\"standard_TOTAL_COINS\": 9", explored);
			Assert.Contains("\"standard_SCIENCE_EXPLORED_0\": true", explored);
			string saved = player.after("click itm_0_btn");
			Assert.Contains("\"standard_TOTAL_COINS\": 7", saved);
			Assert.Contains("\"standard_PYRAMID_BUILT_0\": true", saved);
			Assert.DoesNotContain("ErrorWindow", player.Output);
			string temple = player.after("tree", 4);
			Assert.Contains("ankh [SpriteObject", temple);
			Assert.Contains("maat (inactive)", temple);
			Assert.Contains("digit_build_text [TextObject, TextMesh(\"1/7\")", temple);
		}
	}
}

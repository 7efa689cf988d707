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

			Assert.Contains("LEVEL COMPLETED FOR: ", player.Output);
			string popup = Trees.nth(player, 1);
			Assert.Contains("Data_Windows_LevelWinPopup [UIWindowLevelWinObject", popup);
			Assert.Matches("levelTime \\[TextObject, TextMesh\\(\"Time: 00:00:0[0-9]\"\\)", popup);
			Assert.Contains("star0 [SpriteObject, SpriteRenderer]", popup);
			Assert.Contains("star2 [SpriteObject, SpriteRenderer]", popup);
			Assert.Contains("global.all.created.counter [TextObject, TextMesh(\"Buildings: 1\")", popup);
			string saves = Path.Combine(player.AppData, "EgyptCity", "SE");
			string profile = new UserProfile().decrypt(File.ReadAllText(Path.Combine(saves, "profile0.txt")).Trim());
			Assert.Contains("\"multiclick_COMPLETED_LEVEL_1\": true", profile);
			Assert.Contains("\"multiclick_COINS_LEVEL_1\": 3", profile);
			string map = Trees.nth(player, 2);
			Assert.Contains("horizontalBarText [TextObject, TextMesh(\"Levels passed: 1 of 50\")", map);
			Assert.Contains("level1 [NIButton, BoxCollider, SpriteRenderer]", map);
			Assert.Contains("level2 [NIButton, BoxCollider, SpriteRenderer]", map);
			string next = Trees.nth(player, 3);
			Assert.Contains("Data_Levels_level002 [EgyptLevel]", next);
			Assert.Contains("taskText1 [TextObject, TextMesh(\"Reach a population of 10\")", next);
		}
	}
}

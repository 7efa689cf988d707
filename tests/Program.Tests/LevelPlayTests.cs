using System.IO;
using System.Text.RegularExpressions;
using Xunit;

namespace Program.Tests {
	public class LevelPlayTests {
		// A new player, the standard mode and the first level of the map, then the rest.
		private static string[] inLevel1(params string[] rest) {
			string[] start = {
				"frames 240", "type Tester", "key Return", "frames 30",
				"click StandardModePlay", "frames 120", "click level1",
			};
			string[] all = new string[start.Length + rest.Length];
			start.CopyTo(all, 0);
			rest.CopyTo(all, start.Length);
			return all;
		}

		// The click at the screen point of level cell (column, row) of a 24x24 level: the grid is
		// turned by -45 degrees and the camera shows 90.83 pixels a unit about (872.5, 490.5).
		internal static string clickCell(int column, int row) {
			float x = 0.32173f * (column + row - 23);
			float y = 0.16087f * (row - column);
			return "click " + (872.5f + 90.83f * x).ToString("0.0", System.Globalization.CultureInfo.InvariantCulture) + " " +
				(490.5f + 90.83f * y).ToString("0.0", System.Globalization.CultureInfo.InvariantCulture);
		}

		// Level 1 of the player's copy becomes the given level, its CELLS a row of road between
		// ground, and loses its briefing.
		internal static void setLevel1(PlayerRun player, string level) {
			player.setSysConfig();
			string levels = Path.Combine(player.AppData, "repo", "Assets/Resources/Common/Data/Levels");
			File.WriteAllText(Path.Combine(levels, "level001.txt"),
				level.Replace("CELLS", new string('2', 264) + new string('1', 24) + new string('2', 288)));
			File.Delete(Path.Combine(levels, "briefing001.txt"));
		}

		// The text of the HUD line named name in the n-th tree of the run.
		internal static string hud(PlayerRun player, string name, int n) {
			string tree = player.after("tree", n);
			Match match = Regex.Match(tree, "\n +" + Regex.Escape(name) + " \\[TextObject, TextMesh\\(\"([^\"]*)\"\\)");
			return match.Success ? match.Groups[1].Value : null;
		}

		[Fact]
		public void HutPlacedOnTheGridIsBuiltByAWorkerAndChangesTheResources() {
			PlayerRun player = new PlayerRun();
			player.run(inLevel1(
				"frames 120", "click NextButton", "frames 30", "click NextButton", "frames 300", "tree",
				"click hutButton", "frames 30", clickCell(4, 15), "frames 30", "click villa", "frames 10", "tree",
				// the first click on the level starts its time
				"click 872 800", "frames 600", "tree", "quit"));
			Assert.Equal("300", hud(player, "gold", 1));
			Assert.Equal("3/3", hud(player, "workers", 1));
			Assert.Equal("0/1", hud(player, "tasksNum0", 1));
			string built = player.after("click hutButton");
			Assert.Matches("Character: game.Worker/[0-9]+ : atPlaceToWork", built);
			Assert.Contains("Action: buildingCreated:hut", built);
			// a locked building says when it opens
			Assert.Contains("TooltipText [TextObject, TextMesh(\"Available from level 3\")", player.after("tree", 2));
			Assert.Equal("250", hud(player, "gold", 3));
			Assert.Equal("5", hud(player, "people", 3));
			Assert.Equal("1/1", hud(player, "tasksNum0", 3));
		}

		// Workers that come while one builds: the label counts the free ones of the new total.
		[Fact]
		public void WorkersThatComeWhileOneBuildsAreCountedBesideTheBusyOne() {
			PlayerRun player = new PlayerRun();
			player.setSysConfig("DebugMode", "true", "CheatMode", "true");
			player.run(inLevel1(
				"frames 120", "click NextButton", "frames 30", "click NextButton", "frames 300",
				"click hutButton", "frames 30", clickCell(4, 15), "frames 30",
				// the resources cheat adds 5 workers
				"hold LeftAlt", "key R", "release LeftAlt", "frames 10", "tree", "quit"));
			Assert.Equal("7/8", hud(player, "workers", 1));
		}

		// A level of plenty with a quarry already built: the tools exchanger asks half the gold while it
		// stands; selling pays the selling price, buying back costs the buying price, and demolishing
		// gives back half of what it cost to build.
		private const string QuarryLevel = @"{
	""grid"": { ""gridX"": 24, ""gridY"": 24, ""cells"": ""CELLS"" },
	""properties"": { ""gold"": 1000, ""workers"": 3, ""tools"": 0, ""favor"": 0, ""people"": 0 },
	""tasks"": { ""op"": ""AND"", ""action"": ""levelCompleted"", ""conditions"": [
		{ ""name"": ""global.palace.created.counter"", ""op"": "">="", ""value"": 1, ""text"": ""%TASK_BUILD_HUTS%"" } ] },
	""background"": {},
	""gridground"": { ""children"": [
		{ ""class"": ""ni.game.based.DisplayObject"", ""name"": ""WorkersBase"", ""transform.position.x"": -3.86,
			""transform.position.y"": 1.77, ""features"": [ { ""class"": ""game.features.WorkerBaseFeature"" } ] },
		{ ""class"": ""game.BuildingSubstitute"", ""buildingName"": ""quarry"", ""cellIndex"": 374,
			""hoverCenterX"": 2.27, ""hoverCenterY"": -0.16 } ] },
	""foreground"": {}
}";

		[Fact]
		public void ExchangerSellAndBuyBackAndDemolishChangeTheGoldByTheirPrices() {
			PlayerRun player = new PlayerRun();
			setLevel1(player, QuarryLevel);
			string quarry = clickCell(14, 15);
			player.run(inLevel1(
				"frames 300", "click 872 800", "frames 30", "tree",
				"click resourcesButtonInactive", "frames 30", "click tools 0Button", "frames 300", "tree",
				quarry, "frames 10", "click SellButton", "frames 400", "tree",
				quarry, "frames 10", "click BuyButton", "frames 400", "tree",
				quarry, "frames 10", "click DemolishButton", "frames 700", "tree", "quit"));
			Assert.Equal("1000", hud(player, "gold", 1));
			Assert.Equal("975", hud(player, "gold", 2));
			Assert.Equal("1", hud(player, "tools", 2));
			Assert.Equal("1125", hud(player, "gold", 3));
			Assert.Contains("Action: buildingSold:quarry", player.Output);
			Assert.Equal("825", hud(player, "gold", 4));
			Assert.Contains("Action: buildingBought:quarry", player.Output);
			Assert.Equal("975", hud(player, "gold", 5));
			Assert.Contains("Action: buildingDemolished:quarry", player.Output);
		}

		// Buying back is paid when its time is up: with the gold spent on tools meanwhile it fails,
		// and the quarry can be bought once selling the second one has brought gold again.
		[Fact]
		public void BuyBackThatCanNoLongerBePaidCanBeTriedAgain() {
			PlayerRun player = new PlayerRun();
			string secondQuarry = @"{ ""class"": ""game.BuildingSubstitute"", ""buildingName"": ""quarry"", ""cellIndex"": 368,
			""hoverCenterX"": 0.34, ""hoverCenterY"": 0.8 } ] },";
			setLevel1(player, QuarryLevel.Replace("\"gold\": 1000", "\"gold\": 160").Replace("-0.16 } ] },", "-0.16 }, " + secondQuarry));
			string quarry = clickCell(14, 15);
			player.run(inLevel1(
				"frames 300", "click 872 800", "frames 30",
				quarry, "frames 10", "click SellButton", "frames 400",
				quarry, "frames 10", "click BuyButton", "frames 10",
				"click resourcesButtonInactive", "frames 30", "click tools 0Button", "frames 400", "tree",
				clickCell(8, 15), "frames 10", "click SellButton", "frames 400",
				quarry, "frames 10", "click BuyButton", "frames 400", "tree", "quit"));
			Assert.Equal("285", hud(player, "gold", 1));
			Assert.Contains("Action: buildingBought:quarry", player.after("tree"));
			Assert.Equal("135", hud(player, "gold", 2));
		}
	}
}

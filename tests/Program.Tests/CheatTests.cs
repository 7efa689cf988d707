using System.Text.RegularExpressions;
using Xunit;

namespace Program.Tests
{
	/// <summary>
	/// Cheats: Left Alt with a key, only when sysConfig turns on both debug and cheat mode.
	/// </summary>
	public class CheatTests
	{
		private static readonly string[] CameraEffectKeys = {
			"frames 240", "type Tester", "key Return", "frames 30",
			"hold LeftAlt", "key F1", "key S", "key C", "key Q", "release LeftAlt", "tree",
			"frames 40", "tree",
			"hold LeftAlt", "key S", "key C", "release LeftAlt", "tree", "quit" };

		// The n-th tree the script printed, up to the next command.
		private static string tree(PlayerRun player, int n)
		{
			string output = player.after("tree", n);
			int end = output.IndexOf("\n> ", 1);
			return end < 0 ? output : output.Substring(0, end);
		}

		private static string camera(string tree)
		{
			return Regex.Match(tree, "Main Camera \\[[^\\]]*\\]").Value;
		}

		[Fact]
		public void LeftAltKeysOpenTheDebugWindowAndToggleCameraEffects()
		{
			PlayerRun player = new PlayerRun();
			player.setSysConfig("DebugMode", "true", "CheatMode", "true");
			player.run(CameraEffectKeys);

			string tree = player.after("tree");
			Assert.Contains("Data_Windows_DebugWindow [UIWindowPauseObject", tree);
			Assert.Equal("Main Camera [Camera, VellaLioSunSunRays, VellaLioCloudsClouds, VellaLioOtherGhostShader]", camera(tree));
			// the earthquake stops after half a second; sunshine and clouds stay until pressed again
			Assert.Equal("Main Camera [Camera, VellaLioSunSunRays, VellaLioCloudsClouds]", camera(player.after("tree", 2)));
			Assert.Equal("Main Camera [Camera]", camera(player.after("tree", 3)));
		}

		[Fact]
		public void LeftAltKeysChangeTheLevel()
		{
			PlayerRun player = new PlayerRun();
			player.setSysConfig("DebugMode", "true", "CheatMode", "true", "ShowHints", "false");
			// only the cheat keys bring passers and camels
			player.setAppConfig("usePassers", "false", "useCaravan", "false", "useChasingParty", "false");
			player.run("frames 240", "type Tester", "key Return", "frames 30", "click StandardModePlay", "frames 120",
				"click level1", "frames 120", "click NextButton", "frames 30", "click NextButton", "frames 300",
				"click 1463 931", "frames 10",
				"hold LeftAlt", "key R", "key U", "key P", "key K", "key T", "release LeftAlt", "frames 100",
				"rclick 1200 700", "frames 300", "tree",
				"hold LeftAlt", "key U", "key F", "release LeftAlt", "frames 60", "tree", "frames 900", "tree", "quit");

			string level = tree(player, 1);
			// resources: gold goes up by appConfig CheatModeGoldIncrement; the UI hides
			Assert.Contains("statusPanel (inactive)", level);
			Assert.Equal(5, Regex.Matches(level, "Passer \\[Passer\\]").Count);
			Assert.Single(Regex.Matches(level, "Camel \\[Camel\\]"));
			// the test passer: a worker that walks to the world point of a right click
			Assert.Single(Regex.Matches(level, "Worker \\[Worker\\]"));
			Assert.Contains("Worker [Worker] (3.61, 2.31, 0)", level);

			level = tree(player, 2);
			Assert.Contains("statusPanel [UIWindowStatusPanel", level);
			Assert.Contains("gold [TextObject, TextMesh(\"1300\")", level);
			Assert.Contains("Rocket(Clone)", level);
			Assert.DoesNotContain("Data_Windows_LevelWinPopup", level);
			Assert.Contains("Data_Windows_LevelWinPopup [UIWindowLevelWinObject", tree(player, 3));
		}

		[Fact]
		public void CheatKeysDoNothingInTheShippedConfig()
		{
			PlayerRun player = new PlayerRun();
			player.run(CameraEffectKeys);
			Assert.Contains("Data_Windows_mainMenuStandard [MainMenuWindow", player.after("tree"));
			Assert.DoesNotContain("Data_Windows_DebugWindow", player.Output);
			Assert.Equal("Main Camera [Camera]", camera(player.after("tree")));
		}
	}
}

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

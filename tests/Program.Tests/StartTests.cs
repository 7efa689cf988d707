using System.IO;
using System.Text.Json;
using System.Text.RegularExpressions;
using Xunit;

namespace Program.Tests {
	public class StartTests {
		// Job 1: the shipped sysConfig shows splash, then splash2, then the main menu (on a first start the
		// create-player box opens over it), and nothing on the way throws.
		[Fact]
		public void PlayerBootsThroughSplashesToMainMenu() {
			PlayerRun player = new PlayerRun();
			string output = player.run("frames 10", "tree", "frames 30", "tree", "frames 80", "tree", "quit");
			Assert.Equal(0, player.ExitCode);
			Assert.Contains("Data_Windows_splash [SplashWindow", player.after("tree", 1));
			Assert.Contains("Data_Windows_splash2 [SplashWindow", player.after("tree", 2));
			string menu = player.after("tree", 3);
			Assert.Contains("Data_Windows_mainMenuStandard", menu);
			Assert.Contains("Data_Windows_CreatePlayerBox0 [CreatePlayerBox", menu);
			Assert.DoesNotContain("Exception", output);
		}

		// The Collector's edition starts on its own main menu window.
		[Fact]
		public void CollectorsEditionBootsToItsMainMenu() {
			PlayerRun player = new PlayerRun();
			player.setSysConfig("CollectorsEdition", "true", "ShowSplash1", "false", "ShowSplash2", "false");
			string output = player.run("frames 60", "tree", "quit");
			Assert.Matches(new Regex("(?m)^Data_Windows_mainMenu [(\\[]"), player.after("tree"));
			Assert.DoesNotContain("Exception", output);
		}

		// Every setting SystemConstants and EgyptSourcesConstants read must be in its config file with a value
		// of its type: their getters dereference the node, so a key missing from the file throws the first
		// time it is read, which for most of them is long after the boot.
		[Theory]
		[InlineData("src/SystemConstants.cs", "Assets/Resources/Common/Config/sysConfig.txt")]
		[InlineData("src/EgyptSourcesConstants.cs", "Assets/Resources/Common/Config/appConfig.txt")]
		public void ConfigHoldsEveryKeyItsConstantsRead(string source, string config) {
			string code = File.ReadAllText(Path.Combine(PlayerRun.RepoRoot, source));
			JsonElement values = JsonDocument.Parse(File.ReadAllText(Path.Combine(PlayerRun.RepoRoot, config))).RootElement;
			foreach (Match m in Regex.Matches(code, "get(Int|Float|Bool|String)\\(\"([A-Za-z0-9_]+)\"\\)")) {
				string key = m.Groups[2].Value;
				JsonElement value;
				Assert.True(values.TryGetProperty(key, out value), config + " lacks " + key);
				switch (m.Groups[1].Value) {
					case "Int":
						Assert.True(int.TryParse(value.ToString(), out _), key + " is not an int");
						break;
					case "Float":
						Assert.True(float.TryParse(value.ToString(), out _), key + " is not a float");
						break;
					case "Bool":
						Assert.True(bool.TryParse(value.ToString(), out _), key + " is not a bool");
						break;
				}
			}
		}
	}
}

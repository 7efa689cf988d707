using System.Text.RegularExpressions;
using Xunit;

namespace Program.Tests {
	public class StartTests {
		// The shipped sysConfig shows splash, then splash2, then the main menu (on a first start the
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
	}
}

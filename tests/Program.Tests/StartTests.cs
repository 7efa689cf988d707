using Xunit;

namespace Program.Tests {
	public class StartTests {
		[Fact]
		public void PlayerRunsFramesAndQuits() {
			PlayerRun player = new PlayerRun();
			string output = player.run("frames 10", "tree", "quit");
			Assert.Equal(0, player.ExitCode);
			Assert.Contains("BaseBootManager.Awake", output);
			Assert.Contains("[EgyptBootManager]", player.after("tree"));
		}
	}
}

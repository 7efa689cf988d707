/*
 * Walks the main menu in one script: the mode selector, the profile box, the credits and the exit
 * confirmation. It then checks each tree in turn through PlayerRun.after, which returns the output
 * from the n-th tree onward. The last step answers yes to exit, so the process ends before the
 * ninth tree.
 */
using Xunit;

namespace Program.Tests {
	public class MainMenuTests {
		[Fact]
		public void ModeSelectorProfileAuthorsAndExitWithConfirmation() {
			PlayerRun player = new PlayerRun();
			player.run("frames 240", "type Alice", "key Return", "frames 30",
				"click Selector_right_btn", "frames 5", "tree", "click Selector_right_btn", "frames 5", "tree",
				"click Selector_right_btn", "frames 5", "tree",
				"click Profile_btn", "frames 30", "tree", "click BackButton", "frames 10",
				"click AuthorsButton", "frames 30", "tree", "click BackButton", "frames 10",
				"click ExitButton", "frames 2", "click cancel_button", "frames 30",
				"click Profile_btn", "frames 30", "tree", "click BackButton", "frames 10",
				"click ExitButton", "frames 30", "tree", "click cancel_button", "frames 30", "tree",
				"click ExitButton", "frames 30", "click action_button", "frames 30", "tree", "quit");

			// Each right click moves the selector on by one mode.
			Assert.Contains("GameplayModeText [TextObject, TextMesh(\"Multiclick\")", player.after("tree"));
			Assert.Contains("GameplayModeText [TextObject, TextMesh(\"Relax\")", player.after("tree", 2));
			Assert.Contains("GameplayModeText [TextObject, TextMesh(\"Standard\")", player.after("tree", 3));
			Assert.Contains("Data_Windows_ChangePlayerBox [UIWindowChangePlayer", player.after("tree", 4));
			Assert.Contains("lineText [TextObject, TextMesh(\"Credits\")", player.after("tree", 5));
			// No before the box has finished opening: the menu goes on answering.
			Assert.Contains("Data_Windows_ChangePlayerBox [UIWindowChangePlayer", player.after("tree", 6));
			Assert.Contains("firstText [TextObject, TextMesh(\"Exit the game?\")", player.after("tree", 7));
			// No: the box closes and the menu stays.
			string afterNo = player.after("tree", 8);
			Assert.DoesNotContain("Data_Windows_ConfirmationBox0", afterNo);
			Assert.Contains("Data_Windows_mainMenuStandard [MainMenuWindow", afterNo);
			// Yes: the game ends its process before the last tree.
			Assert.Equal(string.Empty, player.after("tree", 9));
			// The process ends with an exit code other than 0.
			Assert.NotEqual(0, player.ExitCode);
		}
	}
}

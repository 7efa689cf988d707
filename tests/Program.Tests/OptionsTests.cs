/*
 * Sets options in one run: sound and music volume by dragging the slider knobs past their ends,
 * hints off, and fullscreen on. A second run of the same PlayerRun checks that all of them were
 * saved and restored at start.
 */
using System.IO;
using ni.user;
using Xunit;

namespace Program.Tests {
	public class OptionsTests {
		[Fact]
		public void VolumesFullscreenAndHintsAreSetAndKeptForTheNextStart() {
			PlayerRun player = new PlayerRun();
			// The sliders run 4 units, from x -2 to 2; 1200 and 500 are screen points past their ends.
			player.run("frames 240", "type Alice", "key Return", "frames 30", "click OptionsButton", "frames 30",
				"drag SoundScroll_btn 1200 617", "frames 10", "drag MusicScroll_btn 500 508", "frames 10",
				"click hintsCheckbox", "frames 10", "click fullscreenCheckbox", "frames 30", "tree", "quit");

			// Music dragged past the left end gives volume 0, while the track keeps playing.
			Assert.Contains("Music: music60 [AudioSource(music60, volume 0, playing)]", player.after("tree"));
			Assert.Contains("Screen size really changed to: 1920 x 1080, fullscreen = True", player.Output);
			string saves = Path.Combine(player.AppData, "EgyptCity", "SE");
			string profile = new UserProfile().decrypt(File.ReadAllText(Path.Combine(saves, "profile0.txt")).Trim());
			Assert.Contains("\"CURRENT_HINT_CHECKBOX_STATE\": false", profile);

			player.run("frames 240", "click OptionsButton", "frames 30", "tree", "quit");

			string tree = player.after("tree");
			Assert.Contains("Screen size really changed to: 1920 x 1080, fullscreen = True", player.Output);
			Assert.Contains("Music: music60 [AudioSource(music60, volume 0, playing)]", tree);
			// After the restart the knobs sit at the track ends: x 2 for sound and -2 for music.
			Assert.Contains("SoundScroll_btn [NIButton, BoxCollider, SpriteRenderer] (2, ", tree);
			Assert.Contains("MusicScroll_btn [NIButton, BoxCollider, SpriteRenderer] (-2, ", tree);
			Assert.Contains("\"CURRENT_HINT_CHECKBOX_STATE\": false", player.Output);
		}
	}
}

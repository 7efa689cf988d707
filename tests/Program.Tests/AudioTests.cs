using Xunit;

namespace Program.Tests
{
	/// <summary>
	/// Music and sounds go through AudioManager to the engine's audio sources; the tree shows what
	/// each source holds.
	/// </summary>
	public class AudioTests
	{
		[Fact]
		public void MenuMusicAndButtonSoundsPlayAtTheOptionsVolumes()
		{
			PlayerRun player = new PlayerRun();
			player.run("frames 240", "type Tester", "key Return", "frames 30", "tree",
				"click OptionsButton", "frames 60",
				// the music slider to its left end, the sound slider to its right end
				"drag MusicScroll_btn 0 0", "frames 5", "drag SoundScroll_btn 1745 0", "tree", "quit");
			Assert.Contains("Music: music60 [AudioSource(music60, volume 0.5, playing)]", player.after("tree"));
			string options = player.after("tree", 2);
			Assert.Contains("Music: music60 [AudioSource(music60, volume 0, playing)]", options);
			// letting the slider go clicks at the new sound volume
			Assert.Contains("Sound: Menu click [AudioSource(Menu click, volume 1, playing)]", options);

			player.run("frames 240", "tree", "quit");
			Assert.Contains("Music: music60 [AudioSource(music60, volume 0, playing)]", player.after("tree"));
		}
	}
}

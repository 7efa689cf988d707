/*
 * Checks player profiles across runs of one PlayerRun: the name asked on first start, refusal of
 * empty and existing names, selecting and deleting players, and the limit on their number. The
 * saves folder holds UserProfilesInfo.txt with the player list, and one profileN.txt per player.
 * Both files are upper-case hex, read here through UserProfile.decrypt. The last test writes these
 * files itself with encrypt before the game starts.
 */
using System.IO;
using ni.user;
using Xunit;

namespace Program.Tests {
	public class ProfileTests {
		// The main menu opens after the two splash windows; a name box takes typing a second after it opens.
		private const string MENU = "frames 240";

		/// <summary>
		/// This is the folder under AppData where the game keeps its saves, since PlayerRun sets
		/// XDG_CONFIG_HOME to AppData.
		/// </summary>
		private static string saves(PlayerRun player) {
			return Path.Combine(player.AppData, "EgyptCity", "SE");
		}

		private static string profilesInfo(PlayerRun player) {
			// The decrypted text is JSON, and the asserts search it as a plain string.
			return new UserProfile().decrypt(File.ReadAllText(Path.Combine(saves(player), "UserProfilesInfo.txt")).Trim());
		}

		[Fact]
		public void FirstStartAsksForANameAndTheNextStartReadsTheEncryptedProfileBack() {
			PlayerRun player = new PlayerRun();
			// The name is cut at MaxPlayerNameLength (16); the mode chosen (Relax) is kept too.
			player.run(MENU, "tree", "type AliceInWonderlandToo", "click OK_button", "frames 30", "tree",
				"click Selector_right_btn", "frames 5", "click Selector_right_btn", "frames 5", "quit");

			Assert.Contains("Data_Windows_CreatePlayerBox0 [CreatePlayerBox", player.after("tree"));
			// The 20 typed characters are cut to the first 16.
			Assert.Contains("UserName [TextObject, TextMesh(\"AliceInWonderlan\")", player.after("tree", 2));
			string info = File.ReadAllText(Path.Combine(saves(player), "UserProfilesInfo.txt"));
			Assert.Matches("^[A-F0-9]+$", info);
			Assert.Matches("^[A-F0-9]+$", File.ReadAllText(Path.Combine(saves(player), "profile0.txt")));
			Assert.Contains("\"name\": \"AliceInWonderlan\"", profilesInfo(player));

			player.run(MENU, "tree", "quit");

			Assert.DoesNotContain("CreatePlayerBox0", player.Output);
			Assert.Contains("UserName [TextObject, TextMesh(\"AliceInWonderlan\")", player.after("tree"));
			// The second run reads back Relax, which the first run chose with two right clicks of
			// the selector.
			Assert.Contains("GameplayModeText [TextObject, TextMesh(\"Relax\")", player.after("tree"));
		}

		[Fact]
		public void EmptyAndExistingNamesAreRefused() {
			PlayerRun player = new PlayerRun();
			// OK is clicked on an empty name box, then Alice is created, then Alice is entered
			// again from the profile box. Each refusal shows in infoText.
			player.run(MENU, "click OK_button", "frames 30", "tree", "click OK_button", "frames 30",
				"type Alice", "key Return", "frames 30", "click Profile_btn", "frames 30", "click CreatePlayerButton", "frames 90",
				"type Alice", "key Return", "frames 30", "tree", "quit");

			Assert.Contains("infoText [TextObject, TextMesh(\"Please enter a name.\")", player.after("tree"));
			Assert.Contains("infoText [TextObject, TextMesh(\"A player with this name already exists.\")", player.after("tree", 2));
			// Only the first Alice reaches the player list.
			Assert.Single(System.Text.RegularExpressions.Regex.Matches(profilesInfo(player), "\"name\""));
		}

		[Fact]
		public void ChangedAndDeletedPlayersAreKeptForTheNextStart() {
			PlayerRun player = new PlayerRun();
			// Bob, created last, becomes the current player and the first row; Alice is the second row, at
			// (-0.3, 1.8) in the world of the 1745x981 window.
			player.run(MENU, "type Alice", "key Return", "frames 30", "click Profile_btn", "frames 30",
				"click CreatePlayerButton", "frames 90", "type Bob", "key Return", "frames 30",
				"click 845.25 654", "frames 10", "click SelectPlayerButton", "frames 30", "tree",
				"click Profile_btn", "frames 30", "click 845.25 654", "frames 10", "click DeletePlayerButton", "frames 30",
				"tree", "click action_button", "frames 30", "quit");

			Assert.Contains("UserName [TextObject, TextMesh(\"Alice\")", player.after("tree"));
			Assert.Contains("secondText [TextObject, TextMesh(\"Bob\")", player.after("tree", 2));
			// Bob was created second as profile1, and deleting him removes his file.
			Assert.False(File.Exists(Path.Combine(saves(player), "profile1.txt")));

			player.run(MENU, "tree", "quit");

			Assert.Contains("UserName [TextObject, TextMesh(\"Alice\")", player.after("tree"));
			Assert.DoesNotContain("Bob", profilesInfo(player));
		}

		[Fact]
		public void NoPlayerIsCreatedPastTheMaximum() {
			PlayerRun player = new PlayerRun();
			string users = string.Empty;
			// Builds eight players, P0 to P7, with ids profile0 to profile7. A comma comes before
			// every entry but the first.
			for (int i = 0; i < 8; i++) {
				users += (i > 0 ? ", " : string.Empty) + "{ \"id\": \"profile" + i + "\", \"name\": \"P" + i + "\" }";
			}
			Directory.CreateDirectory(saves(player));
			UserProfile profile = new UserProfile();
			// idGenerator is 8, matching the eight ids already used. Only profile0, the current
			// player, gets a file, holding an empty JSON object.
			File.WriteAllText(Path.Combine(saves(player), "UserProfilesInfo.txt"), profile.encrypt(
				"{ \"idGenerator\": \"8\", \"currentPlayerId\": \"profile0\", \"users\": [ " + users + " ] }"));
			File.WriteAllText(Path.Combine(saves(player), "profile0.txt"), profile.encrypt("{}"));

			// Eight rows where seven show: the wheel scrolls the list.
			player.run(MENU, "click Profile_btn", "frames 30", "wheel -0.5", "frames 5", "tree",
				"click CreatePlayerButton", "frames 30", "tree", "quit");

			// half way down the track, from its top at 2.65
			Assert.Contains("scroll_btn [NIButton, BoxCollider, SpriteRenderer] (2.5, 0.75,", player.after("tree"));
			// Creating a player is refused with a message, and no new create box opens.
			Assert.Contains("infoText [TextObject, TextMesh(\"No more players can be created.\")", player.after("tree", 2));
			Assert.DoesNotContain("CreatePlayerBox1", player.Output);
		}
	}
}

using System.IO;
using ni.user;
using Xunit;

namespace Program.Tests {
	public class ErrorTests {
		// Saves with one player, Ann, whose profile holds the given text.
		private static string saves(PlayerRun player, string profileText) {
			string saves = Path.Combine(player.AppData, "EgyptCity", "SE");
			Directory.CreateDirectory(saves);
			UserProfile profile = new UserProfile();
			File.WriteAllText(Path.Combine(saves, "UserProfilesInfo.txt"), profile.encrypt(
				"{ \"idGenerator\": \"1\", \"currentPlayerId\": \"profile0\", \"users\": [ { \"id\": \"profile0\", \"name\": \"Ann\" } ] }"));
			File.WriteAllText(Path.Combine(saves, "profile0.txt"), profile.encrypt(profileText));
			return saves;
		}

		[Fact]
		public void CaughtExceptionOpensTheErrorWindowWhoseSaveButtonWritesErrorsAndLog() {
			// A profile that is not a profile: the main menu loads it, and UserProfile.load hands the exception to the
			// error manager before it reports the damaged profile.
			PlayerRun player = new PlayerRun();
			string saves = ErrorTests.saves(player, "damaged");

			player.run("frames 150", "tree", "click SaveReportButton", "frames 10", "click CloseButton", "frames 10", "tree", "quit");

			Assert.Contains("Data_Windows_ErrorWindow [UIErrorWindow", player.after("tree"));
			Assert.Contains("at ni.user.UserProfile.load()", File.ReadAllText(Path.Combine(saves, "errors.txt")));
			// The log from its first line on, before the logger window was made.
			string log = File.ReadAllText(Path.Combine(saves, "log.txt"));
			Assert.Contains(" : core : Message : Core is up\r\n", log);
			Assert.Contains(" : core : Message : Load user profile: ", log);
			Assert.DoesNotContain("Data_Windows_ErrorWindow", player.after("tree", 2));
		}

		[Fact]
		public void ErrorWindowComesBackForALaterExceptionAndErrorsTxtKeepsTheEarlierOne() {
			// The debug window's road toggle outside a level has no grid: the click job throws.
			PlayerRun player = new PlayerRun();
			player.setSysConfig("DebugMode", "true", "CheatMode", "true");
			string saves = ErrorTests.saves(player, "{}");

			player.run("frames 150", "hold LeftAlt", "key F1", "release LeftAlt", "frames 10",
				"click RoadButton", "frames 10", "click CloseButton", "frames 10",
				"click RoadButton", "frames 10", "tree", "click SaveReportButton", "frames 5", "quit");

			Assert.Contains("Data_Windows_ErrorWindow [UIErrorWindow", player.after("tree"));
			string errors = File.ReadAllText(Path.Combine(saves, "errors.txt"));
			Assert.Equal(2, errors.Split("System.NullReferenceException").Length - 1);
		}
	}
}

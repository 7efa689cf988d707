using System.Collections.Generic;
using System.IO;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;
using events;
using game;
using ni.user;
using Xunit;

namespace Program.Tests {
	public class LevelRulesTests {
		// Three huts on a road in the timed mode, with one worker and one tool: hut A (cell 4, 15) and
		// hut B (9, 15) stand, hut C (14, 15) is broken. Upgrading a hut to its second level wins.
		private const string HutsLevel = @"{
	""grid"": { ""gridX"": 24, ""gridY"": 24, ""cells"": ""CELLS"" },
	""properties"": { ""gold"": 1000, ""workers"": 1, ""tools"": 1, ""favor"": 0, ""people"": 0, ""3stars.level.time"": STARS },
	""tasks"": { ""op"": ""AND"", ""action"": ""levelCompleted"", ""conditions"": [
		{ ""name"": ""global.hut.level2.created.counter"", ""op"": "">="", ""value"": 1, ""text"": ""%TASK_BUILD_HUTS%"" } ] },
	""background"": {},
	""gridground"": { ""children"": [
		{ ""class"": ""ni.game.based.DisplayObject"", ""name"": ""WorkersBase"", ""transform.position.x"": -3.86,
			""transform.position.y"": 1.77, ""features"": [ { ""class"": ""game.features.WorkerBaseFeature"" } ] },
		{ ""class"": ""game.BuildingSubstitute"", ""buildingName"": ""hut"", ""cellIndex"": 364, ""hoverCenterX"": 2.27, ""hoverCenterY"": -0.16 },
		{ ""class"": ""game.BuildingSubstitute"", ""buildingName"": ""hut"", ""cellIndex"": 369, ""hoverCenterX"": 2.27, ""hoverCenterY"": -0.16 },
		{ ""class"": ""game.BuildingSubstitute"", ""buildingName"": ""hut"", ""cellIndex"": 374, ""hoverCenterX"": 2.27, ""hoverCenterY"": -0.16,
			""buildingBroken"": true } ] },
	""foreground"": {}
}";

		private static PlayerRun inHutsLevel(int threeStarsTime, params string[] rest) {
			return inHutsLevel(new PlayerRun(), threeStarsTime, rest);
		}

		private static PlayerRun inHutsLevel(PlayerRun player, int threeStarsTime, params string[] rest) {
			LevelPlayTests.setLevel1(player, HutsLevel.Replace("STARS", threeStarsTime.ToString()));
			string[] start = { "frames 240", "type Tester", "key Return", "frames 30", "click MulticlickMode", "frames 60",
				"click level1", "frames 300", "click 872 800", "frames 30", "tree" };
			string[] all = new string[start.Length + rest.Length];
			start.CopyTo(all, 0);
			rest.CopyTo(all, start.Length);
			player.run(all);
			return player;
		}

		// Income: after the first income period the two standing huts have paid 10 gold each and the broken
		// one nothing. Repair and upgrade take their costs when asked; the second upgrade is refused for
		// want of a tool. With one worker, the upgrade waits until the repair is done. The win at 26.8 s
		// gives the stars of the three-star time T: 3 below T, 2 below 2.5 T, 1 below 4.5 T.
		[Theory]
		[InlineData(7000, 1)]
		[InlineData(12000, 2)]
		public void HutsProduceRepairAndUpgradeWaitForTheWorkerAndTheTimeGivesTheStars(int threeStarsTime, int stars) {
			PlayerRun player = inHutsLevel(threeStarsTime,
				"frames 700", "tree",
				LevelPlayTests.clickCell(14, 15), "frames 10", "click RepairButton", "frames 10",
				LevelPlayTests.clickCell(4, 15), "frames 10", "click UpgradeButton", "frames 10",
				LevelPlayTests.clickCell(9, 15), "frames 10", "click UpgradeButton", "frames 30", "tree",
				"frames 1500", "quit");
			Assert.Equal("1000", LevelPlayTests.hud(player, "gold", 1));
			Assert.Equal("1/1", LevelPlayTests.hud(player, "workers", 1));
			Assert.Equal("1020", LevelPlayTests.hud(player, "gold", 2));
			Assert.Equal("895", LevelPlayTests.hud(player, "gold", 3));
			Assert.Equal("0", LevelPlayTests.hud(player, "tools", 3));
			Assert.Equal("0/1", LevelPlayTests.hud(player, "workers", 3));
			int fixedAt = player.Output.IndexOf("Action: buildingFixed:hut");
			int upgradedAt = player.Output.IndexOf("Action: buildingUpgrade:1:hut");
			Assert.True(fixedAt > 0 && upgradedAt > fixedAt);
			Assert.Single(Regex.Matches(player.Output, "^\\[core\\] Action: buildingUpgrade:1:hut$", RegexOptions.Multiline));
			Assert.Contains("LEVEL COMPLETED FOR: ", player.Output);
			string saves = Path.Combine(player.AppData, "EgyptCity", "SE");
			string profile = new UserProfile().decrypt(File.ReadAllText(Path.Combine(saves, "profile0.txt")).Trim());
			Assert.Contains("\"multiclick_COINS_LEVEL_1\": " + stars, profile);
		}

		// With repair and upgrade offered from level 2, neither is done on level 1: the broken hut keeps
		// the worker home and the hut keeps its tool, and no gold is spent.
		[Fact]
		public void RepairAndUpgradeOfferedFromALaterLevelAreNotDoneEarlier() {
			PlayerRun player = new PlayerRun();
			player.setAppConfig("RepairAvailableFromLevel", "2", "UpgradeAvailableFromLevel", "2");
			inHutsLevel(player, 7000,
				LevelPlayTests.clickCell(14, 15), "frames 10", "click RepairButton", "frames 10",
				LevelPlayTests.clickCell(4, 15), "frames 10", "click UpgradeButton", "frames 30", "tree", "quit");
			Assert.Equal("1000", LevelPlayTests.hud(player, "gold", 2));
			Assert.Equal("1", LevelPlayTests.hud(player, "tools", 2));
			Assert.Equal("1/1", LevelPlayTests.hud(player, "workers", 2));
			Assert.DoesNotContain("Action: buildingUpgrade:1:hut", player.Output);
		}

		// A job wanting workers; the exchange reads no more of it.
		private static WorkersJobEvent job(int workersCount) {
			WorkersJobEvent job = (WorkersJobEvent)RuntimeHelpers.GetUninitializedObject(typeof(WorkersJobEvent));
			job.WORKERS_COUNT = workersCount;
			return job;
		}

		// The labor exchange fed as WorkerBaseFeature feeds it: each tick asks for as many free workers as
		// the head job still needs and wakes those granted; a woken worker takes the head job (as FindJob
		// does) and the job leaves the queue when it has all its workers.
		[Fact]
		public void LaborExchangeServesOnlyTheHeadJob() {
			WorkersJobEvent first = job(2);
			WorkersJobEvent second = job(1);

			int free = 0;
			List<int> asked = new List<int>();
			List<WorkersJobEvent> taken = new List<WorkersJobEvent>();
			LaborExchange exchange = new LaborExchange();
			exchange.setup(() => {
				WorkersJobEvent head = exchange.getJob();
				taken.Add(head);
				if (--head.WORKERS_COUNT == 0) {
					exchange.removeJob();
				}
			}, necessaryCount => {
				asked.Add(necessaryCount);
				int granted = System.Math.Min(free, necessaryCount);
				free -= granted;
				return granted;
			});
			exchange.addJob(first);
			exchange.addJob(second);

			// No worker free: the head job waits and the later one does not jump ahead.
			exchange.tick();
			Assert.Equal(new[] { 2 }, asked);
			Assert.Empty(taken);
			Assert.Same(first, exchange.getJob());

			// One worker free: it goes to the head job, which still waits for its second worker.
			free = 1;
			exchange.tick();
			exchange.tick();
			Assert.Equal(new[] { 2, 2, 1 }, asked);
			Assert.Equal(new[] { first }, taken);
			Assert.Equal(2, exchange.jobsCount());
			Assert.Same(first, exchange.getJob());

			// The worker freed again goes to the head job too; only then the second job comes up.
			free = 1;
			exchange.tick();
			Assert.Equal(new[] { first, first }, taken);
			Assert.Same(second, exchange.getJob());
			Assert.Equal(1, second.WORKERS_COUNT);
		}
	}
}

using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;
using game;
using game.ai;
using game.ai.nodes;
using game.ee;
using game.ee.components;
using game.ee.systems;
using game.features;
using ni.ai.b3;
using ni.ai.b3.nodes;
using ni.ee;
using ni.ee.components;
using ni.serialization;
using ni.time;
using UnityEngine;
using Xunit;

namespace Program.Tests
{
	/// <summary>
	/// Ambient life: a level's units from the player's start; then the game's AI nodes deciding for
	/// one unit, frame by frame, as the brain and the move system of a Person drive them.
	/// </summary>
	public class AmbientTests : System.IDisposable
	{
		private const float Frame = 1f / 60f;
		private readonly float myStartTime = TimeManager.realtimeSinceStartup;
		private float myTime;

		public AmbientTests()
		{
			// The units read their speeds from appConfig, which the game opens from its working folder.
			string folder = Directory.GetCurrentDirectory();
			Directory.SetCurrentDirectory(PlayerRun.RepoRoot);
			try
			{
				RuntimeHelpers.RunClassConstructor(typeof(EgyptSourcesConstants).TypeHandle);
			}
			finally
			{
				Directory.SetCurrentDirectory(folder);
			}
			TimeManager.setPause(false);
			myTime = myStartTime;
			EgyptAI.initAI();
		}

		public void Dispose()
		{
			TimeManager.setPause(false);
			TimeManager._system_resetTime(myStartTime);
		}

		// An entity with the components a Person gives its unit, standing at the position.
		private static Entity unit(Vector3 position)
		{
			Entity entity = new Entity();
			GameObject go = new GameObject("unit");
			go.transform.position = position;
			entity.addComponent(new TransformComponent { myTransform = go.transform });
			entity.addComponent(new TargetComponent());
			entity.addComponent(new PathFollowerComponent());
			entity.addComponent(new OrientationComponent());
			entity.addComponent(new AnimationComponent());
			entity.addComponent(new EnjoyComponent());
			entity.addComponent(new JobComponent());
			entity.addComponent(new IslandsComponent());
			return entity;
		}

		private static Vector3 position(Entity entity)
		{
			return entity.getComponent<TransformComponent>(TransformComponent.index).myTransform.position;
		}

		private static PathFollowerComponent follower(Entity entity)
		{
			return entity.getComponent<PathFollowerComponent>(PathFollowerComponent.index);
		}

		private static List<EgyptPathNode> path(params Vector2[] points)
		{
			List<EgyptPathNode> nodes = new List<EgyptPathNode>();
			foreach (Vector2 point in points)
			{
				nodes.Add(new EgyptPathNode(null, 0, 0, 0, point));
			}
			return nodes;
		}

		// One frame of a unit: its brain thinks, then it moves, as Person.updatePerson does.
		private NodeResult frame(Entity entity, Blackboard blackboard, Node tree, MoveByPathSystem move)
		{
			myTime += Frame;
			TimeManager._system_setTime(myTime);
			NodeResult result = tree.tick(entity, blackboard);
			move._processEntity(entity);
			follower(entity).myMoving = false;
			return result;
		}

		// The tree's active units of that kind, as "x, y" positions.
		private static List<string> positions(string tree, string kind)
		{
			List<string> found = new List<string>();
			foreach (Match match in Regex.Matches(tree.Substring(0, tree.IndexOf("> ", 2)), kind + " \\[" + kind + "[^\\]]*\\] \\(([^,]+, [^,]+),"))
			{
				found.Add(match.Groups[1].Value);
			}
			return found;
		}

		[Fact]
		public void LevelGetsItsAmbientUnitsThatMoveAndGoBackToThePoolWhenItUnloads()
		{
			PlayerRun player = new PlayerRun();
			// cheat keys add the passers and the camel at once; no tutorial holds the level
			player.setSysConfig("DebugMode", "true", "CheatMode", "true", "ShowHints", "false");
			// only the cheat keys' units: no passers, camels or chasers of the level's own spawners
			player.setAppConfig("usePassers", "false", "useCaravan", "false", "useChasingParty", "false");
			// the crocodile faces the screen's centre until it has a target, so one that comes up within 0.9 of the
			// island there finds no wander point 1.6 from its shore and stays: here the island is the bottom edge
			File.WriteAllText(Path.Combine(player.AppData, "repo/Assets/Resources/Common/Config/Islands/001.txt"),
				"{ \"polygons\": [ { \"points\": [ { \"x\": -20.0, \"y\": -20.0 }, { \"x\": 20.0, \"y\": -20.0 }, { \"x\": 20.0, \"y\": -4.0 }, { \"x\": -20.0, \"y\": -4.0 } ] } ] }");
			player.run("frames 240", "type Tester", "key Return", "frames 30", "click StandardModePlay", "frames 120",
				"click level1", "frames 120", "click NextButton", "frames 30", "click NextButton", "frames 60", "tree", "frames 240",
				// the first click starts the level's time
				"click 1463 931", "hold LeftAlt", "key P", "key K", "release LeftAlt", "frames 400", "tree", "frames 120", "tree",
				"key Escape", "frames 30", "click GotoMapButton", "frames 30", "click action_button", "frames 120", "tree", "quit");

			string early = player.after("tree");
			string first = player.after("tree", 2);
			string second = player.after("tree", 3);
			foreach (string kind in new[] { "Crocodile", "BirdUnit", "Camel" })
			{
				Assert.Single(positions(first, kind));
			}
			// the fish of appConfig useFishCount, the passers of the cheat key's five turns
			Assert.Equal(3, positions(first, "Fish").Count);
			Assert.Equal(5, positions(first, "Passer").Count);
			foreach (string kind in new[] { "Crocodile", "Fish", "Passer", "Camel" })
			{
				Assert.NotEqual(positions(first, kind), positions(second, kind));
			}
			// the bird starts in the corner where its Update holds it, and its wander may hold it in a corner for
			// seconds; a second after it came it has left the corner, so it moves when the three trees don't all
			// show it in one place
			Assert.Single(positions(early, "BirdUnit"));
			Assert.NotEqual(1, new HashSet<string>(positions(early, "BirdUnit").Concat(positions(first, "BirdUnit")).Concat(positions(second, "BirdUnit"))).Count);
			// walkers are on the level's ground, the water animals swim under it
			Assert.Matches("Passer \\[Passer\\] \\([^)]*, 890\\)", second);
			Assert.Matches("Crocodile \\[Crocodile\\] \\([^)]*, 903\\)", second);

			string map = player.after("tree", 4);
			Assert.Contains("Data_Windows_map [UIWindowMapObject]", map);
			foreach (string kind in new[] { "Crocodile", "Fish", "BirdUnit", "Passer", "Camel" })
			{
				Assert.Empty(positions(map, kind));
			}
			// parked in the pool under the boot manager
			Assert.Equal(5, Regex.Matches(map, "\n    Passer \\(inactive\\)").Count);
			Assert.Equal(3, Regex.Matches(map, "\n    Fish \\(inactive\\)").Count);
		}

		[Fact]
		public void LevelWithTwoBasesGetsPassersOrCamelsWithoutCheatKeys()
		{
			PlayerRun player = new PlayerRun();
			player.setSysConfig("ShowHints", "false");
			// with the shipped appConfig each 5 s a passer or camel walks between the level's two bases with a
			// chance of 1 in 5: none in 200 s has a chance of 0.8^40, about 1 in 10000
			player.run("frames 240", "type Tester", "key Return", "frames 30", "click StandardModePlay", "frames 120",
				"click level1", "frames 120", "click NextButton", "frames 30", "click NextButton", "frames 300",
				"click 1463 931", "frames 12000", "quit");

			string log = player.after("click 1463 931");
			Assert.Matches("Character: game\\.(Passer|Camel)/\\d+ : unParking\n", log);
		}

		[Fact]
		public void BanditTakesTheJobOfTheOccupiedHutAndDancesAtItsRoadUntilSecurityRescuesIt()
		{
			PlayerRun player = new PlayerRun();
			player.setSysConfig("ShowHints", "false");
			// no chasing party, whose bandit and guards would walk too
			player.setAppConfig("useChasingParty", "false");
			// level 1 with an occupied hut next to its road, and barracks, which the rescue needs
			string level = Path.Combine(player.AppData, "repo/Assets/Resources/Common/Data/Levels/level001.txt");
			File.WriteAllText(level, Regex.Replace(File.ReadAllText(level), "\"gridground\": \\{\\s*\"children\": \\[",
				"\"gridground\": {\"children\": [{\"class\": \"game.BuildingSubstitute\", \"name\": \"occupiedHut\", "
				+ "\"buildingName\": \"hut\", \"cellIndex\": 298, \"occupied\": true}, "
				+ "{\"class\": \"game.BuildingSubstitute\", \"buildingName\": \"barracks\", \"cellIndex\": 374},"));
			player.run("frames 240", "type Tester", "key Return", "frames 30", "click StandardModePlay", "frames 120",
				"click level1", "frames 120", "click NextButton", "frames 30", "click NextButton", "frames 300",
				"click 1463 931", "frames 600", "tree",
				// the hut at cell 298, then its rescue
				"click 843.3 519.7", "frames 30", "click RescueButton", "frames 900", "tree", "quit");

			string log = player.after("click 1463 931");
			Match bandit = Regex.Match(log, "Character: game.Bandit/(\\d+) : setup place for security\n");
			Assert.True(bandit.Success, "no bandit took the job");
			string id = "Character: game.Bandit/" + bandit.Groups[1].Value + " : ";
			int unParking = log.IndexOf(id + "unParking");
			int occupied = log.IndexOf("Action: banditOccupiedBuilding");
			int arrived = log.IndexOf(id + "atPlaceToWork");
			int dance = log.IndexOf(id + "time to dance");
			Assert.True(bandit.Index < unParking && unParking < occupied && occupied < arrived && arrived < dance, log);
			// appConfig BanditsPerBuilding: one bandit, on a road cell beside the hut (cell 298 is at -0.32, 0.32)
			Assert.Single(Regex.Matches(log, "\\nCharacter: game.Bandit/\\d+ : setup place for security"));
			Match place = Regex.Match(player.after("tree"), "Bandit \\[Bandit\\] \\(([^,]+), ([^,]+),");
			Vector2 at = new Vector2(float.Parse(place.Groups[1].Value, CultureInfo.InvariantCulture),
				float.Parse(place.Groups[2].Value, CultureInfo.InvariantCulture));
			Assert.InRange((at - new Vector2(-0.32f, 0.32f)).magnitude, 0.2f, 0.8f);

			// the rescue costs the hut's 50 gold; a guard comes to the hut, frees it, and the bandit is gone
			string rescue = player.after("click RescueButton");
			Match guard = Regex.Match(rescue, "Character: game.Security/(\\d+) : unParking\n");
			Assert.True(guard.Success, "no guard came");
			int guardArrived = rescue.IndexOf("Character: game.Security/" + guard.Groups[1].Value + " : atPlaceToWork");
			int freed = rescue.IndexOf("Action: buildingFreed:hut");
			Assert.True(guard.Index < guardArrived && guardArrived < freed, rescue);
			string after = player.after("tree", 2);
			Assert.Matches("\n +gold \\[TextObject, TextMesh\\(\"250\"\\)", after);
			Assert.DoesNotMatch("Bandit \\[Bandit\\]", after);
		}

		[Fact]
		public void UnitWaitsItsDelayThenWalksEveryCheckpointAndTheTreeGoesOn()
		{
			// As "goHome" without the parking: walk speed, move until the path ends.
			Entity entity = unit(new Vector3(0, 0, 0));
			Blackboard blackboard = new Blackboard(entity, null);
			Node goHome = new Sequence("goHome", new MoveMode(true), new NegationDecorator(new MoveByPath()), new SetAnimation("win"));
			MoveByPathSystem move = new MoveByPathSystem();
			PathFollowerComponent pfc = follower(entity);
			entity.getComponent<TargetComponent>(TargetComponent.index).myTarget =
				pfc.prepareCheckpoints(path(new Vector2(0, 0), new Vector2(1, 0), new Vector2(1, 1)));
			pfc.myWalkSpeed = 0.02f;
			pfc.setMovingDelay(myTime + 0.5f);

			for (int i = 0; i < 29; i++)
			{
				Assert.Equal(NodeResult.Failure, frame(entity, blackboard, goHome, move));
			}
			Assert.Equal(new Vector3(0, 0, 0), position(entity));
			Assert.Equal(0.02f, pfc.mySpeed);

			int frames = 0;
			float x = 0;
			while (frame(entity, blackboard, goHome, move) == NodeResult.Failure)
			{
				frames++;
				Assert.True(frames < 200, "still walking at " + position(entity));
				// Along the path: first x grows to 1, then y does; no step is longer than the speed.
				Vector3 p = position(entity);
				Assert.True(p.x <= 1.0001f && p.y >= -0.0001f && p.y <= 1.0001f, "off the path at " + p);
				Assert.True(p.x >= x - 0.0001f, "walked back at " + p);
				x = p.x;
			}
			Assert.InRange(frames, 90, 110);
			Assert.Equal(3, pfc.myCurrentCheckpoint);
			Assert.True((position(entity) - new Vector3(1, 1, 0)).magnitude < MoveByPathSystem.myDistance + 0.02f);
			Assert.Equal("win", entity.getComponent<AnimationComponent>(AnimationComponent.index).mySetAnimation);
		}

		[Fact]
		public void WanderingPasserKeepsItsPathUntilItsEnd()
		{
			// "passerBehaviour": follow the path while there is one, else find another (which needs a
			// level, so here it would throw).
			Entity passer = unit(new Vector3(0, 0, 0));
			Blackboard blackboard = new Blackboard(passer, null);
			Node tree = AIEngine.getBTree("passerBehaviour");
			MoveByPathSystem move = new MoveByPathSystem();
			PathFollowerComponent pfc = follower(passer);
			List<EgyptPathNode> checkpoints = path(new Vector2(0, 0), new Vector2(0.5f, 0), new Vector2(0.5f, 0.5f));
			passer.getComponent<TargetComponent>(TargetComponent.index).myTarget = pfc.prepareCheckpoints(checkpoints);
			pfc.mySpeed = 0.02f;

			int frames = 0;
			while (new IfHasPath().tick(passer, blackboard) == NodeResult.Success)
			{
				Assert.Equal(NodeResult.Success, frame(passer, blackboard, tree, move));
				Assert.Same(checkpoints, pfc.myCheckpoints);
				frames++;
				Assert.True(frames < 100, "still walking at " + position(passer));
			}
			Assert.True((position(passer) - new Vector3(0.5f, 0.5f, 0)).magnitude < MoveByPathSystem.myDistance + 0.02f);
		}

		[Fact]
		public void FishSwimsOnlyOnWaterAwayFromTheIslands()
		{
			IslandsManager islands = new IslandsManager();
			islands.unSerialize(JsonSerializer.createFromText(
				"{\"polygons\": [{\"points\": [{\"x\": -1, \"y\": -1}, {\"x\": 1, \"y\": -1}, {\"x\": 1, \"y\": 1}, {\"x\": -1, \"y\": 1}]}]}"));
			Assert.False(islands.findWaterPoint(new Vector2(0, 0)));
			Assert.True(islands.findWaterPoint(new Vector2(3, 0)));
			Assert.False(islands.distanceMoreThan(new Vector2(1.5f, 0), 0.6f));
			Assert.True(islands.distanceMoreThan(new Vector2(3, 0), 0.6f));

			Entity fish = unit(new Vector3(-8, 0, 904.5f));
			fish.getComponent<IslandsComponent>(IslandsComponent.index).myIslands = islands;
			follower(fish).mySpeed = 0.02f;
			TransformComponent transform = fish.getComponent<TransformComponent>(TransformComponent.index);
			TargetComponent target = fish.getComponent<TargetComponent>(TargetComponent.index);
			OrientationComponent orientation = fish.getComponent<OrientationComponent>(OrientationComponent.index);
			orientation.myRealOrientation = 0;
			Blackboard blackboard = new Blackboard(fish, null);
			Node swimWander = AIEngine.getBTree("swimWander");
			MoveByPathSystem move = new MoveByPathSystem();

			int paths = 0;
			float travelled = 0;
			Vector3 last = position(fish);
			for (int i = 0; i < 600; i++)
			{
				List<EgyptPathNode> checkpoints = follower(fish).myCheckpoints;
				frame(fish, blackboard, swimWander, move);
				// as Fish.updateFace: the fish faces where it swims
				ZOrderCorrectorSystem.calculateOrientation(target.myTarget, transform, orientation);
				if (follower(fish).myCheckpoints != checkpoints)
				{
					paths++;
					// A new path goes to water more than 1.6 from any shore, inside the playfield.
					Vector2 to = follower(fish).myCheckpoints[1].myPoint;
					Assert.True(islands.findWaterPoint(to) && islands.distanceMoreThan(to, 1.6f), "target " + to);
					Assert.InRange(to.x, -10f, 10f);
					Assert.InRange(to.y, -5.4f, 5.4f);
				}
				Vector3 p = position(fish);
				Assert.True(islands.distanceMoreThan(p, 0.6f) && islands.findWaterPoint(p), "at the island at " + p);
				Assert.Equal(904.5f, p.z);
				travelled += (p - last).magnitude;
				last = p;
			}
			Assert.True(paths >= 3, "paths " + paths);
			Assert.True(travelled > 2, "travelled " + travelled);
		}

		[Fact]
		public void DancingBanditTurnsOneStepBackEvery172Thinks()
		{
			Entity bandit = unit(Vector3.zero);
			Blackboard blackboard = new Blackboard(bandit, null);
			blackboard.setRootTask(AIEngine.getBTree("banditDance"));
			OrientationComponent orientation = bandit.getComponent<OrientationComponent>(OrientationComponent.index);
			orientation.mySetOrientation = 1;
			orientation.setup();

			List<int> turns = new List<int>();
			for (int i = 1; i <= 3 * 172; i++)
			{
				blackboard.think();
				if (orientation.mySetOrientation != orientation.myOrientation)
				{
					turns.Add(i);
					// as the animation system takes the new orientation
					orientation.setup();
				}
			}
			Assert.Equal(new[] { 172, 344, 516 }, turns);
			Assert.Equal(6, orientation.myOrientation);
			Assert.Equal("win", bandit.getComponent<AnimationComponent>(AnimationComponent.index).mySetAnimation);

			// no turn while the game is paused
			TimeManager.setPause(true);
			for (int i = 0; i < 400; i++)
			{
				blackboard.think();
			}
			TimeManager.setPause(false);
			Assert.Equal(6, orientation.mySetOrientation);
		}

		[Fact]
		public void UnitWithDoneJobCelebratesTwoSecondsOfGameplayThenGoesOn()
		{
			// The top of "workerBehaviour": enjoying comes before anything else.
			Entity worker = unit(Vector3.zero);
			Blackboard blackboard = new Blackboard(worker, null);
			AnimationComponent animation = worker.getComponent<AnimationComponent>(AnimationComponent.index);
			Node tree = new IfThenElse(new IfEnjoying(), new Enjoy(), new SetAnimation("run"), new AlwaysSuccess());
			blackboard.setBoolVar("IsWorkingNow", true);

			new RemoveJob().tick(worker, blackboard);
			Assert.False(blackboard.getBoolVar("IsWorkingNow"));
			Assert.Null(worker.getComponent<JobComponent>(JobComponent.index).myCommand);

			MoveByPathSystem move = new MoveByPathSystem();
			for (int i = 0; i < 60; i++)
			{
				Assert.Equal(NodeResult.Success, frame(worker, blackboard, tree, move));
				Assert.Equal("win", animation.mySetAnimation);
			}
			// paused time does not count
			TimeManager.setPause(true);
			for (int i = 0; i < 120; i++)
			{
				frame(worker, blackboard, tree, move);
			}
			TimeManager.setPause(false);
			Assert.Equal("win", animation.mySetAnimation);

			int frames = 0;
			while (frame(worker, blackboard, tree, move) == NodeResult.Success)
			{
				frames++;
			}
			Assert.InRange(frames, 58, 61);
			Assert.False(worker.getComponent<EnjoyComponent>(EnjoyComponent.index).isEnjoying());
			Assert.Equal(NodeResult.Success, frame(worker, blackboard, tree, move));
			Assert.Equal("run", animation.mySetAnimation);
		}
	}
}

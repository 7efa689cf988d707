/*
 * Tests the game's scripted sequences in two ways. The first two tests drive the whole player
 * through PlayerRun commands and read its printed object trees and core log. The rest load small
 * JSON scripts into a Manuscript and step it by hand. load wraps a command array in a named
 * script, and run feeds fixed 0.125 s steps until the script marks itself for removal. Several
 * checks rely on a variable that was never declared reading back as its own name.
 */
using ni;
using ni.game.gameresources.events;
using ni.manuscript;
using ni.serialization;
using Xunit;

namespace Program.Tests {
	public class TutorialTests {
		// Level 1's tutorial: the fog screen with the hut button lifted above it, the balloon and the arrow; the click
		// on the hut is let through and the script goes on to the level grid, then the place chosen ends it.
		[Fact]
		public void FirstLevelTutorialLeadsThePlayerThroughBuildingAHut() {
			PlayerRun player = new PlayerRun();
			player.run("frames 240", "type Tester", "key Return", "frames 60", "click StandardModePlay", "frames 120",
				"click level1", "frames 100", "click NextButton", "frames 30", "click NextButton", "frames 150", "tree",
				"click hutButton", "frames 30", "tree", "click 1009 581", "frames 30", "tree", "quit");

			// Each tree dump is picked by its position among the tree commands of the run, so the
			// order of the tree commands above matters.
			string fog = player.after("tree");
			Assert.Contains("Data_Windows_FogScreen [FogScreen, BoxCollider]", fog);
			Assert.Contains("TooltipText [TextObject, TextMesh(\"Your people need homes. Click the hut to build one.\")", fog);
			Assert.Contains("TutorialArrow [TutorialArrow", fog);
			Assert.Contains("[core] Action: buttonClick:LevelMainUIWindow/hutButton", player.after("click hutButton"));
			string grid = player.after("tree", 2);
			Assert.Contains("TextMesh(\"Now choose a free place on the ground for the hut.\")", grid);
			// The dump is cut at the next echoed click so that only this step's tree is checked,
			// and no later output counts.
			Assert.DoesNotContain("TutorialArrow [", grid.Substring(0, grid.IndexOf("> click 1009 581")));
			Assert.Contains("[core] Action: levelgrid:accept", player.after("click 1009 581"));
			string placed = player.after("tree", 3);
			Assert.DoesNotContain("Data_Windows_FogScreen", placed);
			Assert.Contains("TextMesh(\"Well done! The workers will build it.\")", placed);
		}

		// With comics on (and the tutorial's hints off), level 1's comic plays before the briefing: a click steps it,
		// Escape skips the rest through COMICS_CLEANUP; the briefings are stepped with their button.
		[Fact]
		public void ComicsAndBriefingsAreSteppedAndSkipped() {
			PlayerRun player = new PlayerRun();
			player.setSysConfig("ShowComics", "true", "ShowHints", "false", "DebugMode", "true", "CheatMode", "true");
			player.run("frames 240", "type Tester", "key Return", "frames 60", "click StandardModePlay", "frames 120",
				"click level1", "frames 100", "tree", "click 872 490", "frames 10", "tree", "key Escape", "frames 60", "tree",
				"click NextButton", "frames 30", "click NextButton", "frames 300",
				"hold LeftAlt", "key F", "release LeftAlt", "frames 700", "tree", "click NextButton", "frames 30", "tree",
				"key Escape", "frames 120", "tree", "quit");

			Assert.Contains("TextObject [TextObject, TextMesh(\"Architect, my people need a city on the Nile.\")", player.after("tree"));
			Assert.Contains("TextObject [TextObject, TextMesh(\"I will build it, my Pharaoh.\")", player.after("tree", 2));
			string briefing = player.after("tree", 3);
			// Searching for "\n> " from index 1 skips a match at the very start and ends the text
			// at the next echoed command, so the balloon check covers only this dump and not the
			// comic that follows.
			briefing = briefing.Substring(0, briefing.IndexOf("\n> ", 1));
			Assert.DoesNotContain("ComicsTextBalloon [", briefing);
			Assert.Contains("Text [TextObject, TextMesh(\"", briefing);
			// The second NextButton click is the one that leaves the briefing and creates the
			// level's scene.
			Assert.Contains("[core] createScene: Data/Levels/level001", player.after("click NextButton", 2));
			// The cheat completes the level; after the fireworks the afterword, then the closing comic.
			Assert.Contains("Text [TextObject, TextMesh(\"A fine beginning, architect!\")", player.after("tree", 4));
			Assert.Contains("TextObject [TextObject, TextMesh(\"The first homes stand. Build on!\")", player.after("tree", 5));
			string won = player.after("tree", 6);
			Assert.DoesNotContain("ComicsTextBalloon [", won);
			Assert.Contains("Data_Windows_LevelWinPopup [UIWindowLevelWinObject", won);
		}

		/// <summary>
		/// The name given to the constructor and the name inside the JSON are the same, and the
		/// command list is inserted between the brackets as given.
		/// </summary>
		private static Manuscript load(string script) {
			Manuscript manuscript = new Manuscript("test");
			manuscript.unSerialize(JsonSerializer.createFromText("{\"name\": \"test\", \"script\": [" + script + "]}"));
			return manuscript;
		}

		private static void run(Manuscript manuscript, int frames) {
			// Stepping stops as soon as the script ends, so the frame count is only an upper bound
			// on the steps.
			for (int i = 0; i < frames && !manuscript.isMarkedToRemove(); i++) {
				manuscript.execute(0.125f);
			}
		}

		[Fact]
		public void GotoJumpsForwardToItsLabel() {
			// The goto skips the middle command, so "skipped" is never set while the labelled
			// command still runs.
			Manuscript manuscript = load(
				"{\"cmd\": \"goto\", \"label\": \"end\"}," +
				"{\"cmd\": \"var\", \"name\": \"skipped\", \"value\": \"1\"}," +
				"{\"cmd\": \"var\", \"name\": \"reached\", \"value\": \"1\", \"label\": \"end\"}");

			run(manuscript, 10);

			Assert.True(manuscript.isMarkedToRemove());
			Assert.Equal("1", manuscript.getVar("reached").getValue());
			// Never declared: the name comes back as a literal.
			Assert.Equal("skipped", manuscript.getVar("skipped").getValue());
		}

		[Fact]
		public void LoopCountsUntilItsConditionTurnsTrue() {
			Manuscript manuscript = load(
				"{\"cmd\": \"var\", \"name\": \"i\", \"value\": \"0\"}," +
				"{\"cmd\": \"var\", \"name\": \"done\", \"value\": \"false\"}," +
				"{\"cmd\": \"+\", \"operand1\": \"i\", \"operand2\": \"1\", \"result\": \"i\", \"label\": \"loop\"}," +
				"{\"cmd\": \"==\", \"operand1\": \"i\", \"operand2\": \"3\", \"result\": \"done\"}," +
				"{\"cmd\": \"if\", \"operand1\": \"done\", \"goto\": \"out\"}," +
				"{\"cmd\": \"goto\", \"label\": \"loop\"}," +
				"{\"cmd\": \"!=\", \"operand1\": \"done\", \"operand2\": \"false\", \"result\": \"done\", \"label\": \"out\"}");

			// Trace: i goes 1, 2, 3; at 3 the == sets done, the if jumps to out, and != turns done
			// into "true" because "true" differs from "false".
			run(manuscript, 40);

			Assert.True(manuscript.isMarkedToRemove());
			Assert.Equal("3", manuscript.getVar("i").getValue());
			Assert.Equal("true", manuscript.getVar("done").getValue());
		}

		[Fact]
		public void DelayHoldsTheScriptForItsTime() {
			Manuscript manuscript = load(
				"{\"cmd\": \"delay\", \"time\": 300}," +
				"{\"cmd\": \"var\", \"name\": \"after\", \"value\": \"1\"}");

			// Two steps give 0.25 s, short of the 300 ms delay, so "after" still reads back as its
			// own name.
			run(manuscript, 2);
			Assert.Equal("after", manuscript.getVar("after").getValue());
			run(manuscript, 2);	// 3 x 0.125 s passes 0.3 s, then the next command runs
			Assert.True(manuscript.isMarkedToRemove());
			Assert.Equal("1", manuscript.getVar("after").getValue());
		}

		[Fact]
		public void ParallelEndsWithItsFirstFinishedCommandAndSubScriptsSeeTheCallersVariables() {
			// The sub script is registered with the engine by name so that the "script" command
			// can find it; it reads and writes the caller's first, second and joined.
			ManuscriptEngine.loadScript(JsonSerializer.createFromText(
				"{\"name\": \"TutorialTests_sub\", \"script\": [" +
				"{\"cmd\": \"concat\", \"operand1\": \"first\", \"operand2\": \"second\", \"result\": \"joined\"}]}"));
			Manuscript manuscript = load(
				"{\"cmd\": \"var\", \"name\": \"first\", \"value\": \"ab\"}," +
				"{\"cmd\": \"var\", \"name\": \"second\", \"value\": \"cd\"}," +
				"{\"cmd\": \"var\", \"name\": \"joined\"}," +
				"{\"cmd\": \"parallel\", \"commands\": [{\"cmd\": \"delay\", \"time\": 10000}, {\"cmd\": \"delay\", \"time\": 200}]}," +
				"{\"cmd\": \"script\", \"name\": \"TutorialTests_sub\"}");

			// The parallel block waits only for its 200 ms delay and not for the 10000 ms one.
			// Four steps are not enough to end the script, and three more let it run the sub
			// script and finish.
			run(manuscript, 4);
			Assert.False(manuscript.isMarkedToRemove());
			run(manuscript, 3);

			Assert.True(manuscript.isMarkedToRemove());
			Assert.Equal("abcd", manuscript.getVar("joined").getValue());
		}

		[Theory]
		[InlineData(true)]
		[InlineData(false)]
		public void WaitForActionJumpsWhenItsActionComesAndGoesOnAfterItsTimeout(bool actionComes) {
			// Two paths: if the action comes, the jump to "caught" sets caught and leaves timedOut
			// undeclared. If it does not, after 1000 ms the script goes on, sets timedOut and
			// jumps over the caught line to end.
			Manuscript manuscript = load(
				"{\"cmd\": \"waitForAction\", \"action\": \"TutorialTests:go\", \"timeout\": \"1000\", \"goto\": \"caught\"}," +
				"{\"cmd\": \"var\", \"name\": \"timedOut\", \"value\": \"1\"}," +
				"{\"cmd\": \"goto\", \"label\": \"end\"}," +
				"{\"cmd\": \"var\", \"name\": \"caught\", \"value\": \"1\", \"label\": \"caught\"}," +
				"{\"cmd\": \"var\", \"name\": \"end\", \"label\": \"end\"}");

			run(manuscript, 2);
			if (actionComes) {
				// The action is fired only after two steps, so the waitForAction command is
				// already waiting when it comes.
				Core.eventRouter.fireEvent(new ActionEvent("TutorialTests:go"));
			}
			run(manuscript, 12);

			Assert.True(manuscript.isMarkedToRemove());
			Assert.Equal(actionComes ? "1" : "caught", manuscript.getVar("caught").getValue());
			Assert.Equal(actionComes ? "timedOut" : "1", manuscript.getVar("timedOut").getValue());
		}
	}
}

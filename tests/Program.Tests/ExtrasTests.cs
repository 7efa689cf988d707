/*
 * Tests the Collector's Edition extras through one scripted player run, and the condition, rule,
 * trigger and achievement-total logic of LogicManager called directly. The scripted test reads the
 * UI tree printed after each "tree" command, picking the n-th one with player.after. The other
 * tests build conditions from JSON through CalcConditionFabric, chain rules whose delegates read
 * other variables, and check that achievement totals and triggers follow variable changes.
 */
using System;
using System.Collections.Generic;
using ni;
using ni.events;
using ni.game.achievements;
using ni.game.logic;
using ni.serialization;
using ni.utils.calc;
using ni.utils.math;
using Xunit;

namespace Program.Tests {
	public class ExtrasTests {
		// The Collector's Edition: the achievements box lists the achievements of Config/achievements; exploring a
		// science completes "Scholar" at once, its popup shows and the box then lists it as done; the extra box's
		// pages show their items and open the art view, the biography and the level guide.
		[Fact]
		public void AchievementCompletesInPlayAndExtraPagesShowTheirItems() {
			PlayerRun player = new PlayerRun();
			// The Alt+R chord in the script depends on debug and cheat mode being on as well as
			// the edition itself.
			player.setSysConfig("CollectorsEdition", "true", "DebugMode", "true", "CheatMode", "true");
			// The order of the commands fixes the index of each tree used below: the first is the
			// achievements box before play, the second the Scholar popup, the third the box after
			// play, then the level guide, art view, music, collectibles and biography.
			player.run("frames 240", "type Tester", "key Return", "frames 60",
				"click AchievesButton", "frames 60", "tree", "click 164 872", "frames 30",
				"click StandardModePlay", "frames 120", "hold LeftAlt", "key R", "release LeftAlt", "frames 5",
				"click ScienceButton", "frames 60", "click explore_button0", "frames 10", "tree", "frames 300",
				"click 164 872", "frames 30", "click BackButton", "frames 120",
				"click AchievesButton", "frames 60", "tree", "click 164 872", "frames 30",
				"click ExtrasButton", "frames 60", "click level_btn", "frames 60", "tree", "click 164 872", "frames 30",
				"click ConceptArtButton", "frames 30", "click FullscreenButton", "frames 60", "tree", "click 872 490", "frames 30",
				"click MusicButton", "frames 30", "click PlayButton", "frames 30", "tree",
				"click CollectiblesButton", "frames 30", "tree",
				"click BiographyButton", "frames 30", "click person_btn", "frames 60", "tree", "quit");

			string box = player.after("tree");
			Assert.Contains("achieveName [TextObject, TextMesh(\"First stone\")", box);
			Assert.Contains("achieveName [TextObject, TextMesh(\"Master builder\")", box);
			// The text is cut at the echo of the next "> tree" command, so the check covers only
			// the first tree, before any achievement was done.
			Assert.DoesNotContain("check_mark_1", box.Substring(0, box.IndexOf("> tree")));
			string popup = player.after("tree", 2);
			Assert.Contains("AchieveName [TextObject, TextMesh(\"Scholar\")", popup);
			Assert.Contains("\"standard_ACHIEVE_COMPLETED_achieve2\": true", player.after("click explore_button0"));
			Assert.Contains("Textures/achieves/check_mark_1", player.after("click AchievesButton", 2));
			Assert.Contains("levelGuideLabel [TextObject, TextMesh(\"Level 1 guide\")", player.after("tree", 4));
			Assert.Contains("picture [SpriteObject, SpriteRenderer]", player.after("tree", 5));
			Assert.Contains("Music: Earth Sett [AudioSource(Earth Sett", player.after("tree", 6));
			Assert.Contains("composition_txt [TextObject, TextMesh(\"Earth Sett\")", player.after("tree", 6));
			Assert.Contains("ExtraBoxAmulets [DisplayObject]", player.after("tree", 7));
			Assert.Contains("personBiographyLabel [TextObject, TextMesh(\"Pharaoh\")", player.after("tree", 8));
			Assert.DoesNotContain("Data_Windows_ErrorWindow", player.Output);
		}

		/// <summary>
		/// The "op" field, or an empty string when it is missing, picks the condition class; the
		/// same serializer then hands the rest of the JSON to that condition.
		/// </summary>
		private static ICalcCondition condition(LogicManager logicManager, string json) {
			JsonSerializer serializer = JsonSerializer.createFromText(json);
			ICalcCondition condition = CalcConditionFabric.create(logicManager, serializer.getString("op", string.Empty));
			condition.unSerialize(serializer);
			return condition;
		}

		/// <summary>
		/// The variable v is always 5; for example "&gt;" with 5 gives false because 5 &gt; 5
		/// fails, while "&lt;&gt;" with 4 gives true.
		/// </summary>
		[Theory]
		[InlineData(">=", 5, true)]
		[InlineData(">", 5, false)]
		[InlineData("<=", 5, true)]
		[InlineData("<", 5, false)]
		[InlineData("=", 5, true)]
		[InlineData("<>", 4, true)]
		public void ConditionComparesItsVariableWithItsValue(string op, float value, bool expected) {
			LogicManager logicManager = new LogicManager();
			logicManager.addVariableFloat("v", string.Empty, 5);

			Assert.Equal(expected, condition(logicManager, "{\"op\": \"" + op + "\", \"name\": \"v\", \"value\": " + value + "}").check());
		}

		[Fact]
		public void AndAndOrConditionsNest() {
			LogicManager logicManager = new LogicManager();
			CalcVarBase v = logicManager.addVariableFloat("v", string.Empty, 5);
			CalcVarBase w = logicManager.addVariableFloat("w", string.Empty, 0);
			// The tree reads v >= 5 AND (w < 1 OR v = 7). With v 5 and w 0 it holds; w 2 breaks
			// the OR; v 7 restores it through v = 7; v 4 breaks v >= 5.
			ICalcCondition all = condition(logicManager, "{\"op\": \"AND\", \"conditions\": [" +
				"{\"op\": \">=\", \"name\": \"v\", \"value\": 5}," +
				"{\"op\": \"OR\", \"conditions\": [{\"op\": \"<\", \"name\": \"w\", \"value\": 1}, {\"op\": \"=\", \"name\": \"v\", \"value\": 7}]}]}");

			Assert.True(all.check());
			w.setValue(2f);
			Assert.False(all.check());
			v.setValue(7f);
			Assert.True(all.check());
			v.setValue(4f);
			Assert.False(all.check());
		}

		[Fact]
		public void RuleChainIsRecalculatedInDependencyOrderInOneTick() {
			LogicManager logicManager = new LogicManager();
			CalcVarBase a = logicManager.addVariableFloat("a", string.Empty, 1);
			CalcVarBase b = logicManager.addVariableFloat("b", string.Empty, 0);
			CalcVarBase c = logicManager.addVariableFloat("c", string.Empty, 0);
			// The rule for c is added before the rule for b, so the results depend on dependency
			// order rather than insertion order: one tick gives b = 1 * 2 = 2, then c = 2 + 1 = 3.
			logicManager.addRule("c", new string[] { "b" }, "c").delegateCalcFunction = () => TypeConvert.asFloat(b.getValue()) + 1;
			logicManager.addRule("b", new string[] { "a" }, "b").delegateCalcFunction = () => TypeConvert.asFloat(a.getValue()) * 2;
			logicManager._tick();
			Assert.Equal(3f, TypeConvert.asFloat(c.getValue()));

			a.setValue(3f);
			// Changing a leaves the manager with pending work until the next tick, which
			// recomputes b = 6 and then c = 7 in that single tick.
			Assert.False(logicManager.isIdle());
			logicManager._tick();

			Assert.True(logicManager.isIdle());
			Assert.Equal(6f, TypeConvert.asFloat(b.getValue()));
			Assert.Equal(7f, TypeConvert.asFloat(c.getValue()));
		}

		[Fact]
		public void AchievementTotalsCarryOnlyIncreasesOfTheGameVariable() {
			// The two variables come from separate LogicManagers, so only the holder links them.
			CalcVarBase gold = new LogicManager().addVariableFloat("gold", string.Empty, 0);
			CalcVarBase total = new LogicManager().addVariableFloat("userprofile.gold", string.Empty, 0);
			AchieveManager.ListenerHolder holder = new AchieveManager.ListenerHolder(gold, total);

			// Only rises are added to the total: 0 to 10 adds 10, 10 to 4 adds nothing, 4 to 9
			// adds 5, giving 15.
			gold.setValue(10f);
			gold.setValue(4f);
			gold.setValue(9f);

			Assert.Equal(15f, TypeConvert.asFloat(total.getValue()));
			// Keeps the holder reachable up to here, so it is not collected while the values are
			// being set.
			GC.KeepAlive(holder);
		}

		[Fact]
		public void AchievementTriggerFiresOnceWithItsIdWhenItsConditionHolds() {
			LogicManager logicManager = new LogicManager();
			CalcVarBase total = logicManager.addVariableFloat("userprofile.gold", string.Empty, 0);
			Trigger trigger = new Trigger(logicManager);
			// The same JSON carries both the condition and the action named in the fired event;
			// setParameter supplies the id that the event carries.
			trigger.unSerialize(JsonSerializer.createFromText(
				"{\"op\": \">=\", \"name\": \"userprofile.gold\", \"value\": 1000, \"action\": \"achieveCompleted\"}"));
			trigger.setParameter("achieve3");
			List<TriggerCompletedEvent> fired = new List<TriggerCompletedEvent>();
			IListenerHolder listener = Core.eventRouter.registerListener<TriggerCompletedEvent>(evt => fired.Add(evt));
			trigger.startListen();

			// Checks are run by syncCheckTriggers after each change: 500 fires nothing, 1000
			// fires, and 2000 still meets the condition but fires no second event.
			total.setValue(500f);
			Trigger.syncCheckTriggers();
			Assert.Empty(fired);
			total.setValue(1000f);
			Trigger.syncCheckTriggers();
			total.setValue(2000f);
			Trigger.syncCheckTriggers();
			// Unlistening before the assertions keeps a failed assertion from leaving the listener
			// on the shared event router.
			listener.unlisten();

			TriggerCompletedEvent completed = Assert.Single(fired);
			Assert.Equal("achieveCompleted", completed.TRIGGER_ACTION);
			Assert.Equal("achieve3", completed.myParameter);
		}
	}
}

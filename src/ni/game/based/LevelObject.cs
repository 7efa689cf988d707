using System;
using System.Collections.Generic;
using UnityEngine;
using ni.game.gameresources.events;
using ni.game.logic;
using ni.serialization;
using ni.utils.calc;
using ni.utils.math;

namespace ni.game.based {
	/// <summary>
	/// A game level: the layers of a level file, its number and tasks, its times and whether it is
	/// completed. The level made by createLevelObject is the current one, returned by
	/// getLevelObject.
	///
	/// Level file keys besides the layers and "scenarios":
	/// "properties": numbers; "3stars.level.time" (ms) and the start value of any logic variable
	/// named there (e.g. "gold"); "levelName": the name shown, by default the level number;
	/// "tasks": a trigger with "op" "AND", "action" "levelCompleted" and one condition per task
	/// ("name" variable, "op", "value"), each with a "text" locale key for the task list.
	/// </summary>
	public class LevelObject : SceneBaseObject {

		private static LevelObject myLevelObject;

		public int myScaleForZ = 10;

		private int myLevelNum;

		private string myLevelName;

		private bool myIsCompleted;

		private VariablesList myProperties;

		private Trigger myTasksTrigger;

		private List<ICalcCondition> myTasks = new List<ICalcCondition>();

		private List<string> myTaskNames = new List<string>();

		private bool myIsTasksListening;

		public LevelObject() : base () {
		}

		public static LevelObject getLevelObject() {
			return myLevelObject;
		}

		/// <summary>
		/// The new object becomes the current level. onCreated is left to the load of the level
		/// file.
		/// </summary>
		public static LevelObject createLevelObject(Type levelObjectType) {
			myLevelObject = BaseObject.createObject<LevelObject>(levelObjectType, false);
			return myLevelObject;
		}

		/// <summary>
		/// Called by the level manager when it unloads the levels; the object itself dies at the end
		/// of the frame.
		/// </summary>
		public static void _freeLevelObject() {
			myLevelObject = null;
		}

		/// <summary>
		/// Loads the file as the played level: the variables tagged "clearAfterLevelLoading" and
		/// levelTime are reset, the objects are built (so buildings the file places count), then
		/// the logic variables take the level's start values (a ResourceSetEvent each, which the
		/// game's listener applies). loadFromFile only builds the objects.
		/// </summary>
		public override void load(string path) {
			foreach (CalcVarBase calcVar in Core.logicManager.getVariables("clearAfterLevelLoading")) {
				calcVar.setDefaultValue();
			}
			Core.logicManager.getVariable("levelTime").setDefaultValue();
			base.load(path);
			if (myProperties != null) {
				myProperties.forEach((Variable variable) => {
					Core.eventRouter.fireEvent(new ResourceSetEvent(variable.getName(), variable.getValue()));
				});
			}
		}

		/// <summary>
		/// The layers are made first, so subclasses can add their own structure before the layers
		/// are filled. Background sits at z 0, gridground myScaleForZ and foreground twice that
		/// nearer the camera.
		/// </summary>
		protected override void _unSerializeImpl(JsonSerializer serializer, bool callOnCreate) {
			prepareStructure(serializer);
			base._unSerializeImpl(serializer, false);
			// Layer entries may carry a transform; the z steps are set after they are read.
			myBackground.gameObject.transform.localPosition = Vector3.zero;
			myGridground.gameObject.transform.localPosition = new Vector3(0, 0, -myScaleForZ);
			myForeground.gameObject.transform.localPosition = new Vector3(0, 0, -2 * myScaleForZ);
			myLevelName = serializer.getString("levelName", myLevelNum.ToString());
			JsonSerializer propertiesSerializer = serializer.getObject("properties");
			if (propertiesSerializer != null) {
				myProperties = new VariablesList();
				myProperties.unSerialize(propertiesSerializer);
			}
			JsonSerializer tasksSerializer = serializer.getObject("tasks");
			if (tasksSerializer != null) {
				myTasksTrigger = new Trigger(Core.logicManager);
				myTasksTrigger.unSerialize(tasksSerializer);
				myTasks = ((AndCondition)myTasksTrigger.getCondition()).getConditions();
				JsonSerializer.Array conditions = tasksSerializer.getArray("conditions");
				for (int i = 0; i < conditions.size(); i++) {
					myTaskNames.Add(conditions.getItem(i).getString("text", string.Empty));
				}
			}
			if (callOnCreate) onCreated();
		}

		protected virtual void prepareStructure(JsonSerializer serializer) {
			myBackground = BaseObject.createObject<DisplayObject>();
			myBackground.name = "background";
			addChild(myBackground);

			myGridground = BaseObject.createObject<DisplayObject>();
			myGridground.name = "gridground";
			addChild(myGridground);

			myForeground = BaseObject.createObject<DisplayObject>();
			myForeground.name = "foreground";
			addChild(myForeground);
		}

		/// <summary>
		/// Called by the level manager once the level file is loaded.
		/// </summary>
		public virtual void onLoaded() {
		}

		protected override void onSetActive(bool isActive) {
			base.onSetActive(isActive);
			Core.eventRouter.fireEvent(new LevelSetActiveEvent(this, isActive));
		}

		protected override void onDestroyEvent() {
			base.onDestroyEvent();
			if (myIsTasksListening) {
				myTasksTrigger.stopListen();
			}
			if (myLevelObject == this) {
				myLevelObject = null;
			}
		}

		/// <summary>
		/// From now on the tasks trigger fires "levelCompleted" once all tasks are done.
		/// </summary>
		public void startTasksListening() {
			if (myTasksTrigger != null) {
				myTasksTrigger.startListen();
				myIsTasksListening = true;
			}
		}

		public int getLevelNum() {
			return myLevelNum;
		}

		public void setLevelNum(int levelNum) {
			myLevelNum = levelNum;
		}

		public string getLevelName() {
			return myLevelName;
		}

		public bool isCompleted() {
			return myIsCompleted;
		}

		public void setCompleted(bool completed) {
			myIsCompleted = completed;
		}

		/// <summary>
		/// In ms, scaled by ThreeStarsLevelTimeMul as LogicHelper.getLevel3StarsTime does; 0 when
		/// the level has no "3stars.level.time".
		/// </summary>
		public float getLevel3StarsTime() {
			object time = getPropertyValue("3stars.level.time");
			if (time == null) {
				return 0;
			}
			return (int)((float)TypeConvert.asInt(time) * SystemConstants.ThreeStarsLevelTimeMul);
		}

		/// <summary>
		/// The time at which no star is left: the 3-star time followed by the 2-star and the 1-star
		/// spans.
		/// </summary>
		public float getLevelMaxTime() {
			return getLevel3StarsTime() * (1 + SystemConstants.TwoStarsTimeRatio + SystemConstants.OneStarTimeRatio);
		}

		public int getTasksCount() {
			return myTasks.Count;
		}

		public string getTaskName(int index) {
			return myTaskNames[index];
		}

		public string getTaskTotalValue(int index) {
			return myTasks[index].getValue().ToString();
		}

		public string getTaskCurrentValue(int index) {
			return myTasks[index].getCalcVar().getValue().ToString();
		}
	}
}

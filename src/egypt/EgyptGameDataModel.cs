/*
 * After base deserialization, registers the level and global logic variables the game reads: UI
 * locks, amulets, science, building statistics per type and per level, totals, workers and
 * last-level results. It then installs three event listeners that run building placement. The
 * buildingMode and buildingInfo fields are shared by those listeners: the choose-place command
 * loads the building's grid footprint and switches the hover to it, a click on the hover either
 * builds or rejects and then resets, and a tutorial fog screen resets as well.
 */
using System;

using UnityEngine;

using ni;
using ni.utils;
using ni.core;
using ni.serialization;
using ni.resources;
using ni.events;
using ni.utils.calc;
using ni.game.based;
using ni.ui;
using ni.utils.math;

using game;
using game.features;
using events;
using game.grid;


namespace egypt
{
	public class EgyptGameDataModel : DataModel
	{		
		public EgyptGameDataModel()
		{
		}
		
		/// <summary>
		/// Set from the choose-place command and cleared after every hover click or tutorial fog
		/// event.
		/// </summary>
		public bool buildingMode = false;
		/// <summary>
		/// Info of the building chosen for placement. It is non-null only between the choose-place
		/// command and the next click or fog event.
		/// </summary>
		private BuildingInfo buildingInfo = null;
		
		/// <summary>
		/// Attached to every building's current counter; its body does nothing.
		/// </summary>
		public void setValueListener(CalcVarBase calcVar, IComparable oldValue, IComparable newValue)
		{
		}
		
		public override void unSerialize(JsonSerializer serializer)
		{
			// Base state loads first; the variables are added after it.
			base.unSerialize(serializer);
			
			// The second argument names a group. The UI locks and all building statistics go into
			// "clearAfterLevelLoading", and every variable starts at 0.
			ni.Core.logicManager.addVariableInt("ui.level.lock.bottompanelbuttons", "clearAfterLevelLoading", 0);
			ni.Core.logicManager.addVariableInt("ui.level.lock.buildingpopup", "clearAfterLevelLoading", 0);
			ni.Core.logicManager.addVariableInt("ui.level.suppress.buildinginfopopup", "clearAfterLevelLoading", 0);
			ni.Core.logicManager.addVariableInt("ui.level.suppress.buildingpopup", "clearAfterLevelLoading", 0);
			
			ni.Core.logicManager.addVariableInt("global.amulet.ankh", "amulet", 0);
			ni.Core.logicManager.addVariableInt("global.amulet.maat", "amulet", 0);
			ni.Core.logicManager.addVariableInt("global.amulet.scarab", "amulet", 0);
			ni.Core.logicManager.addVariableInt("global.amulet.sesen", "amulet", 0);
			ni.Core.logicManager.addVariableInt("global.amulet.isida", "amulet", 0);
			ni.Core.logicManager.addVariableInt("global.amulet.urey", "amulet", 0);
			ni.Core.logicManager.addVariableInt("global.amulet.disk", "amulet", 0);
			ni.Core.logicManager.addVariableInt("global.amulet.collect.counter", "counter", 0);
			// Creates nine counters, global.science0.explore.counter through
			// global.science8.explore.counter.
			for(int i=0;i<9;i++)
			{
				ni.Core.logicManager.addVariableInt("global.science" + i + ".explore.counter", "", 0);
			}
			
			// building counters
			string[] buildingsNames = EgyptBuildingsNames.getStrings();
			// Each building name gets nine counters plus eight for each of four levels, 41 in all.
			// The per-level set has no built counter.
			for(int i = 0;i < buildingsNames.Length; i++)
			{
				ni.Core.logicManager.addVariableInt("global." + buildingsNames[i] + ".created.counter", "clearAfterLevelLoading", 0);
				ni.Core.logicManager.addVariableInt("global." + buildingsNames[i] + ".built.counter", "clearAfterLevelLoading", 0);
				CalcVarBase varCur = ni.Core.logicManager.addVariableInt("global." + buildingsNames[i] + ".current.counter", "clearAfterLevelLoading", 0);
				// Only the current counter gets a value listener.
				varCur.addValueListener(new CalcVarBase.SetValueListener(setValueListener));
				ni.Core.logicManager.addVariableInt("global." + buildingsNames[i] + ".destroyed.counter", "clearAfterLevelLoading", 0);
				ni.Core.logicManager.addVariableInt("global." + buildingsNames[i] + ".sold.counter", "clearAfterLevelLoading", 0);
				ni.Core.logicManager.addVariableInt("global." + buildingsNames[i] + ".bought.counter", "clearAfterLevelLoading", 0);
				ni.Core.logicManager.addVariableInt("global." + buildingsNames[i] + ".repair.counter", "clearAfterLevelLoading", 0);
				ni.Core.logicManager.addVariableInt("global." + buildingsNames[i] + ".fresco.counter", "clearAfterLevelLoading", 0);
				ni.Core.logicManager.addVariableInt("global." + buildingsNames[i] + ".statue.counter", "clearAfterLevelLoading", 0);
				
				// j runs from 0 to 3 but names use j+1, giving level1 through level4.
				for(int j = 0; j<4; ++j)
				{
					ni.Core.logicManager.addVariableInt("global." + buildingsNames[i] + ".level" + (j+1) + ".created.counter", "clearAfterLevelLoading", 0);
					ni.Core.logicManager.addVariableInt("global." + buildingsNames[i] + ".level" + (j+1) + ".current.counter", "clearAfterLevelLoading", 0);
					ni.Core.logicManager.addVariableInt("global." + buildingsNames[i] + ".level" + (j+1) + ".destroyed.counter", "clearAfterLevelLoading", 0);
					ni.Core.logicManager.addVariableInt("global." + buildingsNames[i] + ".level" + (j+1) + ".sold.counter", "clearAfterLevelLoading", 0);
					ni.Core.logicManager.addVariableInt("global." + buildingsNames[i] + ".level" + (j+1) + ".bought.counter", "clearAfterLevelLoading", 0);
					ni.Core.logicManager.addVariableInt("global." + buildingsNames[i] + ".level" + (j+1) + ".repair.counter", "clearAfterLevelLoading", 0);
					ni.Core.logicManager.addVariableInt("global." + buildingsNames[i] + ".level" + (j+1) + ".fresco.counter", "clearAfterLevelLoading", 0);
					ni.Core.logicManager.addVariableInt("global." + buildingsNames[i] + ".level" + (j+1) + ".statue.counter", "clearAfterLevelLoading", 0);
				}
			}
			ni.Core.logicManager.addVariableInt("global.all.created.counter", "clearAfterLevelLoading", 0);
			ni.Core.logicManager.addVariableInt("global.all.built.counter", "clearAfterLevelLoading", 0);
			ni.Core.logicManager.addVariableInt("global.all.current.counter", "clearAfterLevelLoading", 0);
			ni.Core.logicManager.addVariableInt("global.all.destroyed.counter", "clearAfterLevelLoading", 0);
			ni.Core.logicManager.addVariableInt("global.all.sold.counter", "clearAfterLevelLoading", 0);
			ni.Core.logicManager.addVariableInt("global.all.bought.counter", "clearAfterLevelLoading", 0);
			ni.Core.logicManager.addVariableInt("global.all.repair.counter", "clearAfterLevelLoading", 0);
			ni.Core.logicManager.addVariableInt("global.all.fresco.counter", "clearAfterLevelLoading", 0);
			ni.Core.logicManager.addVariableInt("global.all.statue.counter", "clearAfterLevelLoading", 0);
			// The "all" totals have nine counters for each level, including built, which makes 9 +
			// 36 = 45 with the totals above.
			for(int j = 0; j<4; ++j)
			{
				ni.Core.logicManager.addVariableInt("global.all.level" + (j+1) + ".created.counter", "clearAfterLevelLoading", 0);
				ni.Core.logicManager.addVariableInt("global.all.level" + (j+1) + ".built.counter", "clearAfterLevelLoading", 0);
				ni.Core.logicManager.addVariableInt("global.all.level" + (j+1) + ".current.counter", "clearAfterLevelLoading", 0);
				ni.Core.logicManager.addVariableInt("global.all.level" + (j+1) + ".destroyed.counter", "clearAfterLevelLoading", 0);
				ni.Core.logicManager.addVariableInt("global.all.level" + (j+1) + ".sold.counter", "clearAfterLevelLoading", 0);
				ni.Core.logicManager.addVariableInt("global.all.level" + (j+1) + ".bought.counter", "clearAfterLevelLoading", 0);
				ni.Core.logicManager.addVariableInt("global.all.level" + (j+1) + ".repair.counter", "clearAfterLevelLoading", 0);
				ni.Core.logicManager.addVariableInt("global.all.level" + (j+1) + ".fresco.counter", "clearAfterLevelLoading", 0);
				ni.Core.logicManager.addVariableInt("global.all.level" + (j+1) + ".statue.counter", "clearAfterLevelLoading", 0);
			}
			
			ni.Core.logicManager.addVariableInt("global.all.income", "clearAfterLevelLoading", 0);
			
			ni.Core.logicManager.addVariableInt("global.all.rescue.counter", "clearAfterLevelLoading", 0);
			
			// cheatAddResources raises both of these worker variables together with the workers
			// resource.
			ni.Core.logicManager.addVariableInt("global.workers", "", 0);
			ni.Core.logicManager.addVariableInt("workers.own", "", 0);
			
			
			// lastLevelNum, gameplayModeIndex and extraModeFlag go into the global logic manager;
			// the other last-level results go into the level manager.
			ni.Core.globalLogicManager.addVariableInt("lastLevelNum", "", 0);
			ni.Core.logicManager.addVariableInt("lastLevelTime", "", 0);
			ni.Core.logicManager.addVariableInt("lastLevelGold", "", 0);
			ni.Core.logicManager.addVariableInt("lastLevelPeople", "", 0);
			ni.Core.logicManager.addVariableInt("lastLevelFavor", "", 0);
			ni.Core.logicManager.addVariableInt("lastLevelStars", "", 0);
			ni.Core.logicManager.addVariableInt("lastLevelCoins", "", 0);
			
			ni.Core.globalLogicManager.addVariableInt("gameplayModeIndex", "", 0);
			ni.Core.globalLogicManager.addVariableInt("extraModeFlag", "", 0);
			
			
			setupBuildManager();
		}
		
		
		// common building behavior section
		public void setupBuildManager()
		{
			// The footprint comes from the text file "Data/Buildings/" + type. A type "house"
			// reads "Data/Buildings/house", and its "grid" object is deserialized into GridData.
			ni.Core.eventRouter.registerListener<ChoosePlaceToBuildCommand>(delegate(ChoosePlaceToBuildCommand evt)
			{
				buildingInfo = evt.myBuildingTemplate.myInfo;
				string type = evt.myBuildingTemplate.myInfo.myType;
				string path = "Data/Buildings/" + type;
				ni.serialization.JsonSerializer js = ni.serialization.JsonSerializer.createFromTextFile(path);
				ni.serialization.JsonSerializer j = js.getObject("grid");
				GridData data = new GridData();
				data.unSerialize(j);
				
				int coverDistance = 0;
				// The hover shows a cover distance only for buildings that give an adjoining
				// income or people bonus; otherwise it stays 0.
				if(evt.myBuildingTemplate.myInfo.myAdjoiningIncome != 0f
					|| evt.myBuildingTemplate.myInfo.myAdjoiningPeople != 0)
				{
					coverDistance = EgyptSourcesConstants.BonusHouseCoverDistance;	
				}
				ni.Core.eventRouter.fireEvent(new ChangeHoverCommand(data.size_x, data.size_y, true, data, coverDistance));
				buildingMode = evt.myBuildMode;
			});
			
			ni.Core.eventRouter.registerListener<ClickHoverEvent>(delegate(ClickHoverEvent evt)
			{
				// Building needs active build mode, a chosen building and a click that was not
				// canceled. An accepted grid builds and fires "levelgrid:accept"; otherwise
				// "levelgrid:reject" fires.
				if (buildingMode && buildingInfo != null && !evt.CANCELED)
				{
					if (evt.myGrid.isAccepted())
					{
						startBuilding(evt.myGrid);
						ni.Core.eventRouter.fireEvent<ni.game.gameresources.events.ActionEvent>(new ni.game.gameresources.events.ActionEvent("levelgrid:accept"));
					} 
					else 
					{
						ni.Core.eventRouter.fireEvent<ni.game.gameresources.events.ActionEvent>(new ni.game.gameresources.events.ActionEvent("levelgrid:reject"));
					}
				}
				// Whatever the outcome, the hover shrinks to 1x1 and the placement state is
				// cleared, so one command yields at most one building.
				ni.Core.eventRouter.fireEvent(new ChangeHoverCommand(1, 1));
				buildingMode = false;
				buildingInfo = null;
			});
			
			ni.Core.eventRouter.registerListener<ni.game.tutorial.TutorialOpenFogScreenEvent>(
				delegate(ni.game.tutorial.TutorialOpenFogScreenEvent evt)
			{
				// Opening a tutorial fog screen ends placement the way a refused click does: a
				// reject action, a 1x1 hover and cleared state.
				ni.Core.eventRouter.fireEvent<ni.game.gameresources.events.ActionEvent>(new ni.game.gameresources.events.ActionEvent("levelgrid:reject"));
				ni.Core.eventRouter.fireEvent(new ChangeHoverCommand(1, 1));
				buildingMode = false;
				buildingInfo = null;
			});
		}

		/// <summary>
		/// Relies on buildingInfo being set; the click handler checks this before calling.
		/// </summary>
		private void startBuilding(GridObject grid)
		{
			string type = buildingInfo.myType;
			LevelObject newBuilding = BuildingObject.create(type, grid.getCurrentSelectedCellIndex(), grid);
			BuildingObject bo = newBuilding.GetComponent<BuildingObject>();
			// The new building is queued for upgrading at the same selected cell it was created
			// on.
			bo.queueTask(EgyptBuildingWork.Enum.upgrading, grid.getCurrentSelectedCellIndex());
			// The position uses the hover centre with z = 1. The z order is then fixed to match
			// the grid layer and sorting layer.
			newBuilding.transform.position = new Vector3(grid.getHoverCenterX(), grid.getHoverCenterY(), 1f);
			LevelManager.fixZOrderOnGridlayerAndSortingLayer(bo);
			newBuilding.name = "building:" + type;
		}

	}
}

/*
 * Loads building definitions from JSON config and keeps their calculated-variable contexts in
 * step. BuildingInfo.loadFromResource reads one config and fills flags, size, timings and an array
 * of BuildingLevelInfo. Each level's context has the building's context as its parent. Level
 * contexts hold operations tagged "upgrade" that callers commit or roll back, and fresco changes
 * are applied on the building context between those steps. Fixing and fresco resource lists are
 * returned either as stored or scaled by a science multiplier.
 */
using System;
using System.Collections.Generic;
using ni;
using ni.serialization;
using ni.utils.calc;
using ni.utils.calc.context;
using ni.utils.math;
using helpers;
using UnityEngine;

namespace game
{
	/// <summary>
	/// Per-level resource lists plus a variables context that sits under the building's context;
	/// serialize writes nothing, so data only flows in from config.
	/// </summary>
	public class BuildingLevelInfo : ISerializable
	{
		public VariablesList myIncome = new VariablesList();
		public VariablesList myBuildingPrice = new VariablesList();
		public VariablesList myFixing = new VariablesList();
		public VariablesList myBuff = new VariablesList();
		public VariablesList myStatue = new VariablesList();
		public VariablesList mySelling = new VariablesList();
		public VariablesList mySellingBuffed = new VariablesList();
		public VariablesList myBuying = new VariablesList();
		public VariablesList myBuyingBuffed = new VariablesList();
		public VariablesList myDemolishing = new VariablesList();
		public VariablesList myBanditsGoAwayPrice = new VariablesList();
        
		private ICalcVarContext myCalcVarsContext;
        
		public BuildingLevelInfo(ICalcVarContext parentVars)
		{
			myCalcVarsContext = new CalcVarsContext(parentVars, false);
		}
        
		public void serialize(JsonSerializer serializer){}
		/// <summary>
		/// A missing key leaves the list as its field initializer built it, empty.
		/// </summary>
		private void unSerializeVarList(VariablesList varList, JsonSerializer serializer, string varName)
		{
			var data = serializer.getObject(varName);
			if (data != null) varList.unSerialize(data);
		}
        
		public void unSerialize(JsonSerializer serializer)
		{
			unSerializeVarList(myIncome, serializer, "income");
			unSerializeVarList(myBuildingPrice, serializer, "building");
			unSerializeVarList(myFixing, serializer, "fixing");
			unSerializeVarList(myBuff, serializer, "buff");
			unSerializeVarList(myStatue, serializer, "statue");
			unSerializeVarList(mySelling, serializer, "selling");
			unSerializeVarList(mySellingBuffed, serializer, "sellingBuffed");
			unSerializeVarList(myBuying, serializer, "buying");
			unSerializeVarList(myBuyingBuffed, serializer, "buyingBuffed");
			unSerializeVarList(myDemolishing, serializer, "demolishing");
			unSerializeVarList(myBanditsGoAwayPrice, serializer, "banditsGoAway");

			// The level context reads its variables and operations from the same JSON object as
			// the lists above.
			myCalcVarsContext.unSerialize(serializer);
		}

		public List<CalcVarOperation> getUpgradableOperations()
		{
			return myCalcVarsContext.getOperations("upgrade");
		}
		
		public void commitUpgradable()
		{
			myCalcVarsContext.commit("upgrade");
		}

		public void rollbackUpgradable()
		{
			myCalcVarsContext.rollback("upgrade");
		}
		
		/// <summary>
		/// Commits whatever operations carry the given tag, with no rollback counterpart here.
		/// </summary>
		public void test(string actionTag){
			myCalcVarsContext.commit(actionTag);
		}
		public ICalcVarContext createTestFacade(ICalcVarContext parentContext)
		{
			return myCalcVarsContext.createTestFacade(parentContext);
		}
	}

	public class BuildingInfo : ni.serialization.ISerializable
	{
		/// <summary>
		/// Builds a two-level chain: a root holding the "floor.people.adjoining.plus" integer
		/// variable, and an empty child that is returned, so building variables resolve through to
		/// the root.
		/// </summary>
		public static CalcVarsContext createCalcVarsContext()
		{
			var parentContext = new CalcVarsContext(null, false);
			var floorPeopleAdjoiningPlusVar = new CalcVarInt
			(
				"floor.people.adjoining.plus", 
				0, 
				0,
				string.Empty
			);
			parentContext.addVariable(floorPeopleAdjoiningPlusVar);

			var currentContext = new CalcVarsContext(parentContext, false);
			return currentContext;
		}
        
		/// <summary>
		/// The current level's upgrade is rolled back first and reapplied last, so the fresco
		/// operations are committed underneath it rather than on top of already-upgraded values;
		/// removeFresco uses the same order.
		/// </summary>
		public void setFresco(int level)
		{
			rollbackUpgradable(level);
			myCalcVarsContext.commit("fresco");
			commitUpgradable(level);
		}

		public void removeFresco(int level)
		{
			rollbackUpgradable(level);
			myCalcVarsContext.rollback("fresco");
			commitUpgradable(level);
		}

		public bool BLOCK_DEMOLISHING;
		public bool BLOCK_BREAKING;
		public bool BLOCK_CREATING;
		public string myName;
		public string myType;
		public string myBuildingFeatures = string.Empty;
		public EgyptBuildingGroups.Enum myGroup;
		public int myWidth;
		public int myLength;
		/// <summary>
		/// Created per instance before unSerialize runs, so it must exist before the levels are
		/// built with it as their parent.
		/// </summary>
		public CalcVarsContext myCalcVarsContext = createCalcVarsContext();
		public BuildingLevelInfo[] myLevels;
		public int myCurrentLevel;
		public int myAdjoiningPeople;
		public float myAdjoiningIncome;
		public List<CalcVarOperation> myOperations = new List<CalcVarOperation>();

		#region Times
		public int timeToBuild;
		public int timeToFresco;
		public int timeToStatue;
		public int timeToRepair;
		public int timeToDemolish;
		public int timeToSell;
		public int timeToBuy;
		#endregion

		public int availableFromLevel;

		public void serialize(ni.serialization.JsonSerializer serializer)
		{}
		
		public void unSerialize(ni.serialization.JsonSerializer serializer)
		{
			myCalcVarsContext.unSerialize(serializer);
			BLOCK_DEMOLISHING = serializer.getBool("block_demolishing", false);
			BLOCK_BREAKING = serializer.getBool("block_breaking", false);
			BLOCK_CREATING = serializer.getBool("block_creating", false);

			myName = serializer.getString("name", string.Empty);
			
			myType = serializer.getString("type", string.Empty);

			myWidth = serializer.getInt("width", 0);

			myLength = serializer.getInt("length", 0);

			myGroup = EgyptBuildingGroups.fromString(serializer.getString("group", string.Empty));
			
			// Any timing missing from config falls back to the shared construction time constant.
			timeToBuild = serializer.getInt("timeToBuild", EgyptSourcesConstants.ConstructionTimeInMilliseconds);
			timeToFresco = serializer.getInt("timeToFresco", EgyptSourcesConstants.ConstructionTimeInMilliseconds);
			timeToStatue = serializer.getInt("timeToStatue", EgyptSourcesConstants.ConstructionTimeInMilliseconds);
			timeToRepair = serializer.getInt("timeToRepair", EgyptSourcesConstants.ConstructionTimeInMilliseconds);
			timeToDemolish = serializer.getInt("timeToDemolish", EgyptSourcesConstants.ConstructionTimeInMilliseconds);
			timeToSell = serializer.getInt("timeToSell", EgyptSourcesConstants.ConstructionTimeInMilliseconds);
			timeToBuy = serializer.getInt("timeToBuy", EgyptSourcesConstants.ConstructionTimeInMilliseconds);
			availableFromLevel = serializer.getInt("availableFromLevel", EgyptSourcesConstants.BuildingAvailableFromLevel);

			myAdjoiningPeople = serializer.getInt("adjoiningPeople", 0);
			myAdjoiningIncome = serializer.getFloat("adjoiningIncome", 0f);
			myBuildingFeatures = serializer.getString("building.features", string.Empty);

			myCurrentLevel = serializer.getInt("currentLevel", 0);

			// If "levels" is absent, myLevels stays null; level-indexed methods then only work for
			// level -1, which returns before touching the array.
			var arr = serializer.getArray("levels");
			if (arr != null)
			{
				myLevels = new BuildingLevelInfo[arr.size()];
				for (int i = 0; i < arr.size(); i++)
				{
					var item = arr.getItem(i);
					var info = new BuildingLevelInfo(myCalcVarsContext);
					info.unSerialize(item);
					myLevels[i] = info;
				}
			}
		}

		/// <summary>
		/// Layers the level's test facade over a facade of the building context that has no parent.
		/// </summary>
		public ICalcVarContext createTestFacade(int level)
		{
			return myLevels[level].createTestFacade(
				myCalcVarsContext.createTestFacade(null)
			);
		}

		public void commitUpgradable(int level)
		{
			// Level -1 means no level, and out-of-range levels are ignored; with three levels,
			// level 3 returns without doing anything.
			if (level == -1 || level >= myLevels.Length) return;
			myLevels[level].commitUpgradable();
		}
		
		public List<CalcVarOperation> getUpgradableOperations(int level)
		{
			if (level == -1 || level >= myLevels.Length) return new List<CalcVarOperation>();
			return myLevels[level].getUpgradableOperations();
		}

		/// <summary>
		/// Only -1 is short-circuited here; after the level's upgrade rollback, every operation in
		/// myOperations is rolled back in list order.
		/// </summary>
		public void rollbackUpgradable(int level)
		{
			if (level == -1) return;
			myLevels[level].rollbackUpgradable();
			
			for (int i = 0; i < myOperations.Count; ++i)
			{
				CalcVarOperation o = myOperations[i];
				o.rollback();
			}
			
		}

		public static BuildingInfo loadFromResource(string buildingType)
		{
			var info = new BuildingInfo();
			// The config path is the type appended to "Config/buildings/"; a fresh instance is
			// filled from it.
			return JsonSerializer.unSerializeAsText<BuildingInfo>("Config/buildings/" + buildingType, info);
		}
		
		/// <summary>
		/// One shared empty list is handed to every caller asking for level -1.
		/// </summary>
		private static VariablesList EMPTY_VariablesList = new VariablesList();
		public VariablesList getFixingResList(int level)
		{
			if (level == -1) return EMPTY_VariablesList;
			// Quest buildings get a scaled copy once science item 5 is explored; otherwise the
			// level's own list is returned, not a copy.
			if(myGroup == EgyptBuildingGroups.Enum.quest)
			{
				
				if(CityBuilderHelper.isScienceItemExplored(5))
				{
					float mul = TypeConvert.asFloat(Core.logicManager.getVariable("science.quest.building.price.multiplier").getValue());
					var resList = new VariablesList();
					
					myLevels[level].myFixing.forEach( (Variable v) => {
					  
						// Workers are copied unscaled; other amounts are multiplied and truncated
						// by the int cast, so 7 with multiplier 0.5 gives 3 and 10 with 1.5 gives
						// 15.
						if(v.getName() == "workers")
							resList.addVariable(v);
						else
						resList.addVariable(new Variable(v.getName(), (int)(TypeConvert.asFloat(v.getValue()) * mul)));
				    
				    });
				    
					return resList;
				}
				
			}
			return myLevels[level].myFixing;
		}

		public VariablesList getFrescoResList(int level)
		{

			// Without science item 2 the level's myBuff list itself is returned, so changes by the
			// caller reach the loaded config.
			if (!CityBuilderHelper.isScienceItemExplored(2))
			{
				return myLevels[level].myBuff;
			}

			var mul = TypeConvert.asFloat(Core.logicManager.getVariable("science.fresco.price.multiplier").getValue());

			var resList = new VariablesList();
			// Same scaling as fixing: workers kept as is, every other amount multiplied by the
			// fresco multiplier and truncated to an int.
			myLevels[level].myBuff.forEach((Variable v) =>
			{
				if (v.getName() == "workers")
				{
					resList.addVariable(v);
				}
				else
				{
					resList.addVariable(new Variable(v.getName(), (int) (TypeConvert.asFloat(v.getValue()) * mul)));
				}
			});

			return resList;
		}
	}
}

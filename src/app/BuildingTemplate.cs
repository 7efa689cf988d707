/*
 * Tracks whether a building is affordable and unlocked, and fires HouseAvailabilityEvent when that
 * changes. The constructor registers a rule fed by the variables in the first level's price, plus
 * one at-least condition for each price entry. Recalculating the rule runs checkAvailability.
 */
using System;
using System.Collections.Generic;
using events;
using game;
using ni;
using ni.game.logic;
using ni.utils.calc;

namespace app
{
	public class BuildingTemplate
	{
		public BuildingInfo myInfo;
		public CalcRule myCanBuildRule;
		/// <summary>
		/// Starts at -1, before any event; 0 means available was last sent and 1 means unavailable,
		/// so the first check always fires.
		/// </summary>
		public int checkCanBuild = -1;
		private AndCondition myAndCondition;

		public BuildingTemplate(BuildingInfo info)
		{
			LogicManager logicManager = Core.logicManager;
			this.myAndCondition = new AndCondition(logicManager);
			this.myInfo = info;
			this.myCanBuildRule = logicManager.addRule("canBuild1", new string[0], null);
			List<Variable> variables = this.myInfo.myLevels[0].myBuildingPrice.getVariablesList();
			for (int index = 0; index < variables.Count; index++)
			{
				CalcVarBase source = null;
				Variable variable = variables[index];
				// The "workers" entry is read from "global.workers"; every other entry is read
				// from the variable of the same name.
				if (variable.getName() == "workers")
				{
					source = logicManager.getVariable("global.workers");
				}
				else
				{
					source = logicManager.getVariable(variable.getName());
				}
				this.myCanBuildRule.addSourceValue(source);
				// Every condition must hold, so each resource must reach its price amount.
				this.myAndCondition.addCondition(new MoreOrEqualCalcCondition(logicManager, source, variable.getValue()));
			}
			this.myCanBuildRule.delegateCalcFunction = new CalcRule.DelegateCalcFunction(this.calculateRule);
			return;
		}

		private IComparable calculateRule()
		{
			this.checkAvailability(false);
			return 0;
		}

		public void checkAvailability(bool bForce = false)
		{
			if (this.myAndCondition.check() && LogicHelper.isAvailableAtCurrentLevel(this.myInfo.availableFromLevel))
			{
				// If 1 was last sent and the building is now buildable, this fires true and stores
				// 0; a repeat check fires nothing.
				if ((bForce || this.checkCanBuild != 0))
				{
					Core.eventRouter.fireEvent<HouseAvailabilityEvent>(new HouseAvailabilityEvent(this, true));
					this.checkCanBuild = 0;
				}
			}
			else if ((bForce || this.checkCanBuild != 1))
			{
				Core.eventRouter.fireEvent<HouseAvailabilityEvent>(new HouseAvailabilityEvent(this, false));
				this.checkCanBuild = 1;
			}
			return;
		}

	}
}

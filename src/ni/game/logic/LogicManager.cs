/*
 * Holds named calculation variables, a per-tag index of them, a name-keyed blackboard of arbitrary
 * objects, and the CalcRulesManager that rules are built against. Variables are created once by
 * name and found again by later add calls. Rules bind source variables to a target, falling back
 * to a stub variable when none is named. _tick drives the rules manager, and isIdle reports
 * whether it has pending work.
 */
using System;
using System.Collections.Generic;

using ni.utils.str;
using ni.utils.calc;

using ni.serialization;
using ni.exceptions;

using UnityEngine;

using ni.ui;
using ni.game.based;

namespace ni.game.logic
{
	public class LogicManager
	{
		private CalcRulesManager myCalcManager = new CalcRulesManager();
		/// <summary>
		/// Primary name index. Every variable here is also in exactly one tag dictionary, the one
		/// whose tag it was first added with.
		/// </summary>
		private Dictionary<string, CalcVarBase> myVariables = new Dictionary<string, CalcVarBase>();
		private Dictionary<string, Dictionary<string, CalcVarBase>> myVariablesByTags = new Dictionary<string, Dictionary<string, CalcVarBase>>();
		private Dictionary<string, object> myBlackBoard = new Dictionary<string, object>();
		/// <summary>
		/// Target used by rules created without a target variable name.
		/// </summary>
		private CalcVarBase myStubVar = new CalcVarInt("stub", 0, 0, string.Empty);
		private CalcRule myRule = null;
		private CalcRule myTask = null;

		public LogicManager()
		{
		}

		public void addOnBlackBoard(string name, object obj)
		{
			// Dictionary.Add throws on a duplicate name, so each blackboard entry can be added
			// only once.
			this.myBlackBoard.Add(name, obj);
		}

		public object getOnBlackBoard(string name)
		{
			// A missing name throws KeyNotFoundException. The generic overload below also throws
			// InvalidCastException when the stored object is not TObject.
			return this.myBlackBoard[name];
		}

		public TObject getOnBlackBoard<TObject>(string name)
		{
			return (TObject)this.myBlackBoard[name];
		}

		/// <summary>
		/// Creates the tag's inner dictionary on first use. A variable name is only added here
		/// after the name index showed it absent, so the inner Add does not meet duplicates.
		/// </summary>
		private void addVariableByTag(string tag, CalcVarBase calcVar)
		{
			Dictionary<string, CalcVarBase> dictionary;
			if (this.myVariablesByTags.ContainsKey(tag))
			{
				dictionary = this.myVariablesByTags[tag];
			}
			else
			{
				dictionary = new Dictionary<string, CalcVarBase>();
				this.myVariablesByTags.Add(tag, dictionary);
			}
			dictionary.Add(calcVar.getName(), calcVar);
		}

		public CalcVarBase addVariableInt(string name, string tag, int value, string range = "")
		{
			log.i("blue", "LogicManager", "Add var: " + name);
			CalcVarBase calcVarBase;
			// When the name already exists, the existing variable is returned as is. The new
			// value, range, tag and numeric type are all ignored.
			this.myVariables.TryGetValue(name, out calcVarBase);
			if (calcVarBase == null)
			{
				calcVarBase = new CalcVarInt(name, value, value, range);
				this.myVariables.Add(name, calcVarBase);
				this.addVariableByTag(tag, calcVarBase);
			}
			return calcVarBase;
		}

		public CalcVarBase addVariableFloat(string name, string tag, float value, string range = "")
		{
			log.i("blue", "LogicManager", "Add var: " + name);
			CalcVarBase calcVarBase;
			this.myVariables.TryGetValue(name, out calcVarBase);
			if (calcVarBase == null)
			{
				calcVarBase = new CalcVarFloat(name, value, value, range);
				this.myVariables.Add(name, calcVarBase);
				this.addVariableByTag(tag, calcVarBase);
			}
			return calcVarBase;
		}

		public void setVariableValue(string name, int value)
		{
			// Unlike getVariable, an unknown name surfaces here as KeyNotFoundException.
			this.myVariables[name].setValue(value);
		}

		public void setVariableValue(string name, float value)
		{
			this.myVariables[name].setValue(value);
		}

		public IComparable getVariableDefaultValue(string name)
		{
			return this.getVariable(name).getDefaultValue();
		}

		public IComparable getVariableValue(string name)
		{
			return this.getVariable(name).getValue();
		}

		public CalcVarBase tryGetVariable(string name)
		{
			// Returns null for an unknown name, where getVariable throws IllegalArgumentException.
			CalcVarBase result = null;
			this.myVariables.TryGetValue(name, out result);
			return result;
		}

		public CalcVarBase getVariable(string name)
		{
			if (!this.myVariables.ContainsKey(name))
			{
				throw new IllegalArgumentException("Variable not found: " + name);
			}
			return this.myVariables[name];
		}

		public List<CalcVarBase> getVariables()
		{
			// Returns a new list, so callers can modify it without touching the manager's
			// dictionaries.
			List<CalcVarBase> result = new List<CalcVarBase>(this.myVariables.Values);
			return result;
		}

		public List<CalcVarBase> getVariables(string tag)
		{
			// An unknown tag throws KeyNotFoundException, since the indexer is used without a
			// check.
			Dictionary<string, CalcVarBase> dictionary = this.myVariablesByTags[tag];
			List<CalcVarBase> result = new List<CalcVarBase>(dictionary.Values);
			return result;
		}

		public CalcRule addRule(string name, string[] srcVars, string targetVarName = null)
		{
			// Every source name goes through getVariable, so any unknown name throws before the
			// rule is returned. A null target name gives the rule the shared stub variable.
			CalcVarBase calcVarBase = this.myStubVar;
			if (targetVarName != null)
			{
				calcVarBase = this.getVariable(targetVarName);
			}
			CalcRule calcRule = new CalcRule(name, this.myCalcManager, calcVarBase);
			foreach (string srcVarName in srcVars)
			{
				calcRule.addSourceValue(this.getVariable(srcVarName));
			}
			return calcRule;
		}

		/// <summary>
		/// Same as the name-based overload, but the source variables are used directly without a
		/// lookup.
		/// </summary>
		public CalcRule addRule(string name, CalcVarBase[] srcVars, string targetVarName = null)
		{
			CalcVarBase calcVarBase = this.myStubVar;
			if (targetVarName != null)
			{
				calcVarBase = this.getVariable(targetVarName);
			}
			CalcRule calcRule = new CalcRule(name, this.myCalcManager, calcVarBase);
			foreach (CalcVarBase srcValue in srcVars)
			{
				calcRule.addSourceValue(srcValue);
			}
			return calcRule;
		}

		public void _tick()
		{
			this.myCalcManager.calculate();
		}

		public bool isIdle()
		{
			return this.myCalcManager.isIdle();
		}
	}
}

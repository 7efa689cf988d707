/*
 * A rule recomputes one target variable through a delegate and records the source variables it
 * depends on, registering itself with each source and with a shared CalcRulesManager. Adding a
 * source, or an outside call, marks the rule: it promotes the change on the target and queues the
 * rule with the manager, which later calls calculate to write the delegate's result into the
 * target. removeRule detaches the rule from its target, every source and both manager queues.
 */
using ni.utils.debug;
using System;
using System.Collections;
using System.Collections.Generic;

namespace ni.utils.calc
{
    public class CalcRule
    {
        /// <summary>
        /// Shared by all rules, so each name gets a distinct suffix, e.g. two rules named "hp"
        /// become "hp #0" and "hp #1".
        /// </summary>
        private static int RULE_COUNTER = 0;

        private string myName;

        // common manager for reorder rules calculation
        private CalcRulesManager myCalcRulesManager;

        // variable which depend on my source values
        private CalcVarBase myTargetVar;

        private List<CalcVarBase> mySourceValues = new List<CalcVarBase>();

        public DelegateCalcFunction delegateCalcFunction;

        /// <summary>
        /// Set while markToCalculate runs; a nested call on the same rule returns at once instead
        /// of recursing.
        /// </summary>
        private bool myMarkLock = false;

        /// <summary>
        /// Set only while removeSourceValue unregisters one source, so a removeRule call reaching
        /// this rule meanwhile does nothing.
        /// </summary>
        private bool myRemovingSource = false;


        public CalcRule(String name, CalcRulesManager manager, CalcVarBase targetVar)
        {
            myName = name + " #" + (RULE_COUNTER++);
            myCalcRulesManager = manager;
            myTargetVar = targetVar;
            // Registering as new makes the manager mark this rule on its next calculate, even if
            // no source is ever added.
            myCalcRulesManager.addNewRule(this);
        }

        public String getName()
        {
            return myName;
        }

        public void removeRule()
        {
            if (myRemovingSource)
            {
                return;
            }
            myTargetVar.removeRule(this);
            // The list is swapped out before the loop so changes to mySourceValues made while
            // sources unregister cannot disturb the enumeration.
            List<CalcVarBase> sourceValues = mySourceValues;
            this.mySourceValues = new List<CalcVarBase>();
            foreach (CalcVarBase sourceValue in sourceValues)
            {
                sourceValue.removeRule(this);
            }

            ArrayList newRules = myCalcRulesManager.myNewRules;
            // Walking backwards lets RemoveAt drop every copy of this rule without skipping the
            // element that slides into the freed index.
            for (int i = newRules.Count - 1; i >= 0; i--)
            {
                if (newRules[i] == this)
                {
                    newRules.RemoveAt(i);
                }
            }

            ArrayList rulesList = myCalcRulesManager.myRulesToCalculate;
            for (int i = rulesList.Count - 1; i >= 0; i--)
            {
                if (rulesList[i] == this)
                {
                    rulesList.RemoveAt(i);
                }
            }

        }

        public void addSourceValue(CalcVarBase sourceValue)
        {
            sourceValue.addRule(this);
            mySourceValues.Add(sourceValue);
            this.markToCalculate();
        }

        public void removeSourceValue(CalcVarBase sourceValue)
        {
            myRemovingSource = true;
            try
            {
                sourceValue.removeRule(this);
            }
            finally
            {
                myRemovingSource = false;
            }
            mySourceValues.Remove(sourceValue);
        }

        public List<CalcVarBase> getSourceValues()
        {
            return mySourceValues;
        }

        public void markToCalculate()
        {
            if (myMarkLock)
            {
                return;
            }
            myMarkLock = true;
            myTargetVar.promoteChange();
            myCalcRulesManager.ruleToCalculate(this);
            myMarkLock = false;
        }

        public void calculate()
        {
            myTargetVar._setValue(this.calcFunction());
        }

        public IComparable calcFunction()
        {
            // With no delegate the target's current value is returned, so calculate writes the
            // target's value back unchanged.
            if (delegateCalcFunction != null)
            {
                return delegateCalcFunction.Invoke(); 
            }
            return myTargetVar.getValue();
        }

        public delegate IComparable DelegateCalcFunction();
    }
}

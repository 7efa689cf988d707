/*
 * Collects rules that are new or marked for recalculation and evaluates them in one batch when
 * calculate is called; isIdle reports whether anything is pending.
 */
using System.Collections;

namespace ni.utils.calc
{
    public class CalcRulesManager
    {
        public ArrayList myRulesToCalculate = new ArrayList();
        public ArrayList myNewRules = new ArrayList();

        public CalcRulesManager()
        {
            //not a component to avoid call of Unity main lifecycle
        }


        public void addNewRule(CalcRule rule)
        {
            myNewRules.Add(rule);
        }

        public void ruleToCalculate(CalcRule rule)
        {
            // Only an immediate repeat of the last queued rule is dropped; the same rule queued
            // with others in between stays twice and is calculated twice.
            if (myRulesToCalculate.Count > 0 &&
                myRulesToCalculate[myRulesToCalculate.Count - 1] == rule)
            {
                return;
            }
            myRulesToCalculate.Add(rule);
        }

        public bool isIdle()
        {
            return myNewRules.Count == 0 &&
                myRulesToCalculate.Count == 0;
        }

        public int calculate()
        {
            foreach (CalcRule rule in myNewRules)
            {
                rule.markToCalculate();
            }

            // Counted after new rules are marked, since marking appends them to the queue.
            int totalLength = myRulesToCalculate.Count;
            if (totalLength == 0)
            {
                return 0;
            }
            // Runs newest first: a queue of A, B, C is calculated as C, B, A; the return value
            // counts queued entries, duplicates included.
            for (int i = totalLength - 1; i >= 0; i--)
            {
                CalcRule calcRule = (CalcRule)myRulesToCalculate[i];
                if (calcRule != null)
                {
                    calcRule.calculate();
                }
            }
            // Both lists are emptied here, so new rules are marked only in the first calculate
            // after they are created.
            myRulesToCalculate.Clear();
            myNewRules.Clear();
            return totalLength;
        }
    }
}

/*
 * Condition that holds when the variable's value equals the stored value, both converted to float
 * before comparing.
 */
using ni.game.logic;
using ni.utils.math;
using System;

namespace ni.utils.calc
{
    /// <summary>
    /// Condition by equal =
    /// </summary>
    public class EqualCalcCondition : BinaryCalcCondition
    {
        public EqualCalcCondition(LogicManager logicManager, CalcVarBase var, IComparable value) :
            base(logicManager, var, value, "=")
        {

        }

        public EqualCalcCondition(LogicManager logicManager) :
            base(logicManager, "=")
        {

        }

        public override bool check()
        {
            float valAsFloat = TypeConvert.asFloat(getValue());
            float calcValAsFloat = TypeConvert.asFloat(getCalcVar().getValue());
            // float.CompareTo treats NaN as equal to NaN, so two NaN values pass this check where
            // == would not.
            return valAsFloat.CompareTo(calcValAsFloat) == 0;
        }
    }
}

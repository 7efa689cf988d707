/*
 * Condition that holds when the variable's value differs from the stored value once both are
 * converted to float.
 */
using ni.game.logic;
using ni.utils.math;
using System;

namespace ni.utils.calc
{
    public class NotEqualCalcCondition : BinaryCalcCondition
    {
        public NotEqualCalcCondition(LogicManager logicManager, CalcVarBase var, IComparable value) :
            base(logicManager, var, value, "<>")
        {

        }

        public NotEqualCalcCondition(LogicManager logicManager) :
            base(logicManager, "<>")
        {

        }

        public override bool check()
        {
            float valAsFloat = TypeConvert.asFloat(getValue());
            float calcValAsFloat = TypeConvert.asFloat(getCalcVar().getValue());
            // Because the test is on floats, values that convert to the same number count as equal
            // and fail this check.
            return valAsFloat.CompareTo(calcValAsFloat) != 0;
        }
    }
}

/*
 * Condition that holds when the variable's value is at least the stored value, both compared as
 * floats.
 */
using ni.game.logic;
using ni.utils.math;
using System;

namespace ni.utils.calc
{
    public class MoreOrEqualCalcCondition : BinaryCalcCondition
    {
        public MoreOrEqualCalcCondition(LogicManager logicManager, CalcVarBase var, IComparable value) :
            base(logicManager, var, value, ">=")
        {

        }

        public MoreOrEqualCalcCondition(LogicManager logicManager) :
            base(logicManager, ">=")
        {

        }

        public override bool check()
        {
            float valAsFloat = TypeConvert.asFloat(getValue());
            float calcValAsFloat = TypeConvert.asFloat(getCalcVar().getValue());
            // Operands are reversed: value.CompareTo(variable) <= 0 means variable >= value, so
            // value 10 and variable 10 gives true.
            return valAsFloat.CompareTo(calcValAsFloat) <= 0;
        }
    }
}

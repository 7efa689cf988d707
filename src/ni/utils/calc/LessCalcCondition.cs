/*
 * Condition that holds when the variable's value is below the stored value, both compared as
 * floats.
 */
using ni.game.logic;
using ni.utils.math;
using System;

namespace ni.utils.calc
{
    public class LessCalcCondition : BinaryCalcCondition
    {
        public LessCalcCondition(LogicManager logicManager, CalcVarBase var, IComparable value) :
            base(logicManager, var, value, "<")
        {

        }

        public LessCalcCondition(LogicManager logicManager) :
            base(logicManager, "<")
        {

        }

        public override bool check()
        {
            float valAsFloat = TypeConvert.asFloat(getValue());
            float calcValAsFloat = TypeConvert.asFloat(getCalcVar().getValue());
            // The stored value is on the left, so variable < value is tested as value > variable,
            // e.g. value 10 and variable 4 gives true.
            return valAsFloat.CompareTo(calcValAsFloat) > 0;
        }
    }
}

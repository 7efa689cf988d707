/*
 * Maps an operator string to a new, still empty condition bound to the given logic manager;
 * OrCondition.unSerialize uses it to rebuild child conditions from each item's "op" key.
 */
using ni.game.logic;
using ni.utils.debug;

namespace ni.utils.calc
{
    public static class CalcConditionFabric
    {

        public static ICalcCondition create(LogicManager logicManager, string op)
        {
            // Matching is exact and case-sensitive, so "and" or " = " do not match.
            switch (op)
            {
                case "AND": return new AndCondition(logicManager);
                case "OR": return new OrCondition(logicManager);
                case "=": return new EqualCalcCondition(logicManager);
                case "<>": return new NotEqualCalcCondition(logicManager);
                case ">=": return new MoreOrEqualCalcCondition(logicManager);
                case "<=": return new LessOrEqualCalcCondition(logicManager);
                case ">": return new MoreCalcCondition(logicManager);
                case "<": return new LessCalcCondition(logicManager);
            }
            // Any other string, including the empty default OrCondition passes for a missing "op",
            // ends in an ArgumentException naming it.
            throw new System.ArgumentException(op + " not supported");
        }
    }
}

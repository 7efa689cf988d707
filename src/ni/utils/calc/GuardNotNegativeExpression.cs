/*
 * Evaluates its operand and stores it as a float, replacing any negative value with 0, e.g. -10
 * becomes 0 and 7 stays 7.
 */
using ni.utils.math;

namespace ni.utils.calc
{
    public class GuardNotNegativeExpression : UnaryExpression
    {
        public GuardNotNegativeExpression(CalcVarBase result, ICalcVarExpression operand) : base(result, operand)
        {

        }

        public override void calculate()
        {
            base.calculate();
            float val = TypeConvert.asFloat(myOperand.getResult().getValue());
            if (val.CompareTo(0) < 0)
            {
                myResult.setValue(0);
            }
            else
            {
                myResult.setValue(val);
            }
        }
    }
}

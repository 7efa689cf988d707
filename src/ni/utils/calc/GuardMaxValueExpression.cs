/*
 * Evaluates a value and a limit and stores the smaller of the two, as a float, in the result.
 */
using ni.utils.math;

namespace ni.utils.calc
{
    public class GuardMaxValueExpression : BinaryExpression
    {
        public GuardMaxValueExpression(CalcVarBase result, ICalcVarExpression operand,
            ICalcVarExpression value) : base(result, operand, value)
        {

        }

        public override void calculate()
        {
            base.calculate();
            float val = TypeConvert.asFloat(myLeftOperand.getResult().getValue());
            float maxValue = TypeConvert.asFloat(myRightOperand.getResult().getValue());
            // Example: value 35 with limit 20 stores 20; value 12 stores 12; equal values take the
            // else branch and store the value.
            if (val.CompareTo(maxValue) > 0)
            {
                myResult.setValue(maxValue);
            }
            else
            {
                myResult.setValue(val);
            }

        }
    }
}

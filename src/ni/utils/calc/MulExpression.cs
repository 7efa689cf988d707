/*
 * Evaluates both operands and stores their product in the result, e.g. 4 and 2.5 give 10.
 */
namespace ni.utils.calc
{
    /// <summary>
    /// Expression to multiply two variables
    /// </summary>
    public class MulExpression : BinaryExpression
    {

        public MulExpression(CalcVarBase result, ICalcVarExpression leftOperand,
            ICalcVarExpression rightOperand) : base(result, leftOperand, rightOperand)
        {

        }

        public override void calculate()
        {
            base.calculate();
            // Setting 0 and then adding the left operand loads it into the result, which mul then
            // scales by the right operand.
            myResult.setValue(0);
            myResult.inc(myLeftOperand.getResult().getValue());
            myResult.mul(myRightOperand.getResult().getValue());
        }

    }
}

/*
 * Evaluates both operand expressions and stores their sum in the result variable, e.g. operands 2
 * and 3 give 5.
 */
namespace ni.utils.calc
{
    /// <summary>
    /// Expression to add two variables
    /// </summary>
    public class AddExpression : BinaryExpression
    {

        public AddExpression(CalcVarBase result, ICalcVarExpression leftOperand,
            ICalcVarExpression rightOperand) : base(result, leftOperand, rightOperand)
        {

        }

        public override void calculate()
        {
            base.calculate();
            // The result is zeroed first because inc adds to its current value; without this an
            // earlier result would be added in too.
            myResult.setValue(0);
            myResult.inc(myLeftOperand.getResult().getValue());
            myResult.inc(myRightOperand.getResult().getValue());
        }

    }
}

/*
 * Base for two-operand expressions: it keeps the left and right operand expressions and evaluates
 * both, so subclasses call base.calculate() before reading the operand results.
 */
namespace ni.utils.calc
{
    /// <summary>
    /// Expression for calculation variable based on two other variables
    /// </summary>
    public abstract class BinaryExpression : Expression
    {

        protected ICalcVarExpression myLeftOperand;

        protected ICalcVarExpression myRightOperand;

        public BinaryExpression(CalcVarBase result, ICalcVarExpression leftOperand,
            ICalcVarExpression rightOperand) : base(result)
        {
            myLeftOperand = leftOperand;
            myRightOperand = rightOperand;
        }

        public override void calculate()
        {
            // Left is evaluated before right; each operand writes into its own result variable,
            // which subclasses then read.
            myLeftOperand.calculate();
            myRightOperand.calculate();
        }

    }
}

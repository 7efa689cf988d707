using ni.utils.debug;

namespace ni.utils.calc
{
    /// <summary>
    /// Expression for calculation of variable based on another variable
    /// </summary>
    public abstract class UnaryExpression : Expression
    {
        /// <summary>
        /// Operand whose value feeds this expression.
        /// </summary>
        protected ICalcVarExpression myOperand;

        public UnaryExpression(CalcVarBase result, ICalcVarExpression operand) : base(result)
        {
            myOperand = operand;
        }

        /// <summary>
        /// Evaluates the operand first; subclasses then read its result.
        /// </summary>
        public override void calculate()
        {
            myOperand.calculate();
        }
    }
}

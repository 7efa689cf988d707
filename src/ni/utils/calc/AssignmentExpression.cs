namespace ni.utils.calc
{
    /// <summary>
    /// Expression to assign new value to variable
    /// </summary>
    public class AssignmentExpression : UnaryExpression
    {

        public AssignmentExpression(CalcVarBase result, ICalcVarExpression operand) : base(result, operand)
        {

        }

        /// <summary>
        /// Evaluates the operand, then copies its value into the result variable.
        /// </summary>
        public override void calculate()
        {
            base.calculate();
            myResult.setValue(myOperand.getResult().getValue());
        }
    }
}

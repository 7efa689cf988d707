using ni.utils.debug;

namespace ni.utils.calc
{
    /// <summary>
    /// Expression for use of variable in expression
    /// </summary>
    public class VariableExpression : ICalcVarExpression
    {
        /// <summary>
        /// Wraps a variable as an expression leaf; the variable must not be null.
        /// </summary>
        private CalcVarBase myVariable;

        public VariableExpression(CalcVarBase variable)
        {
            Guard.NullArgument(variable, "variable");
            myVariable = variable;
        }
        
        public CalcVarBase getResult()
        {
            return myVariable;
        }

        /// <summary>
        /// A leaf has nothing to evaluate; getResult returns the variable as it stands.
        /// </summary>
        public void calculate()
        {
            //do nothing
        }
    }
}

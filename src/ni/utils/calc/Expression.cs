/*
 * Base for expressions that write into a result variable given at construction; callers run
 * calculate before reading getResult.
 */
namespace ni.utils.calc
{
    public abstract class Expression : ICalcVarExpression
    {

        protected CalcVarBase myResult;

        public Expression(CalcVarBase result)
        {
            myResult = result;
        }

        public CalcVarBase getResult()
        {
            return myResult;
        }

        public abstract void calculate();

    }
}

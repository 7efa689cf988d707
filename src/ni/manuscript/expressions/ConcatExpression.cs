/*
 * Implements the "concat" command, which joins the two operand values as text into the result, so
 * "ab" and "cd" give "abcd"; an undeclared operand contributes its own name.
 */
#pragma warning disable 1591

namespace ni.manuscript.expressions
{
public class ConcatExpression : BinaryFunctionExpression
{
    public ConcatExpression() : base("concat")
    {
    }

    override public IManuscriptExpression create()
    {
        return new ConcatExpression();
    }

    override public bool execute(Manuscript script, float deltaTime)
    {
        VarExpression op1 = script.getVar(myVar1);
        VarExpression op2 = script.getVar(myVar2);
        VarExpression result = script.getVar(myResultVarName);
        result.setValue(op1.getValue() + op2.getValue());
        
        return true;
    }
}
}

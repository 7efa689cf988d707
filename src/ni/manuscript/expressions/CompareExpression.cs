/*
 * Implements the "==" command, which writes "true" or "false" to the result. If either value is
 * exactly "true" or "false", it compares them as booleans, so "true" against "1" gives "false";
 * otherwise it compares floats exactly, so "2" and "2.0" give "true".
 */
#pragma warning disable 1591

namespace ni.manuscript.expressions
{
public class CompareExpression : BinaryFunctionExpression
{
    public CompareExpression() : base("==")
    {
    }

    override public IManuscriptExpression create()
    {
        return new CompareExpression();
    }

    override public bool execute(Manuscript script, float deltaTime)
    {
        VarExpression op1 = script.getVar(myVar1);
        VarExpression op2 = script.getVar(myVar2);
        VarExpression result = script.getVar(myResultVarName);
        if (op1.getValue() == "true" || op2.getValue() == "true" || op1.getValue() == "false" || op2.getValue() == "false")
        {
            result.setValue(op1.getValueAsBool() == op2.getValueAsBool());
            return true;
        }
        result.setValue(op1.getValueAsFloat() == op2.getValueAsFloat());
        
        return true;
    }
}
}

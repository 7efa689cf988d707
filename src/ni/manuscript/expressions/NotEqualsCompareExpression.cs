/*
 * Implements the "!=" command, the inverse of "==": it uses a boolean comparison when either value
 * is exactly "true" or "false" and an exact float comparison otherwise. For example, "false"
 * against "0" compares false with false and stores "false".
 */
using ni.serialization;

#pragma warning disable 1591

namespace ni.manuscript.expressions
{
public class NotEqualsCompareExpression : BinaryFunctionExpression
{
    public NotEqualsCompareExpression() : base("!=")
    {
    }

    override public IManuscriptExpression create()
    {
        return new NotEqualsCompareExpression();
    }

    override public bool execute(Manuscript script, float deltaTime)
    {
        VarExpression op1 = script.getVar(myVar1);
        VarExpression op2 = script.getVar(myVar2);
        VarExpression result = script.getVar(myResultVarName);
        if (op1.getValue() == "true" || op2.getValue() == "true" || op1.getValue() == "false" || op2.getValue() == "false")
        {
            result.setValue(op1.getValueAsBool() != op2.getValueAsBool());
            return true;
        }
        result.setValue(op1.getValueAsFloat() != op2.getValueAsFloat());
        
        return true;
    }
}
}

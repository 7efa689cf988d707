/*
 * Implements the "+" command: it adds the float values of both operands and stores the sum as text
 * in the result variable, so x = "2" and the literal "3" give "5", then advances.
 */
#pragma warning disable 1591

namespace ni.manuscript.expressions
{
public class AdditionExpression : BinaryFunctionExpression
{
    public AdditionExpression()
        : base("+")
    {
    }

    override public IManuscriptExpression create()
    {
        return new AdditionExpression();
    }

    override public bool execute(Manuscript script, float deltaTime)
    {
        VarExpression op1 = script.getVar(myVar1);
        VarExpression op2 = script.getVar(myVar2);
        VarExpression result = script.getVar(myResultVarName);
        result.setValue(op1.getValueAsFloat() + op2.getValueAsFloat());
        
        return true;
    }
    
}
}

/*
 * Implements the "if" command: it jumps to the label under "goto" when the operand1 variable holds
 * exactly "true", and otherwise falls through to the next command.
 */
using ni.serialization;

#pragma warning disable 1591

namespace ni.manuscript.expressions
{
public class IfExpression : BinaryFunctionExpression
{
    private string myGoto;
    
    public IfExpression() : base("if")
    {
    }

    override public IManuscriptExpression create()
    {
        return new IfExpression();
    }
    
    #region ISerializable implementation
    override public void serialize(JsonSerializer serializer)
    {
        base.serialize(serializer);
        serializer.add("goto", myGoto);
    }
    
    override public void unSerialize(JsonSerializer serializer)
    {
        myGoto = serializer.getString("goto", string.Empty);
        base.unSerialize(serializer);
    }
    #endregion

    override public bool execute(Manuscript script, float deltaTime)
    {
        VarExpression param1 = script.getVar(myVar1);
        if (param1.getValueAsBool())
        {
           // Passes on gotoLabel's result: true only for endOfScript, false otherwise so the
           // target command runs next.
           return script.gotoLabel(myGoto);
        }
        
        return true;
    }
}
}

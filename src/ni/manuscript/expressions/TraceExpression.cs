/*
 * Implements the "trace" command, which logs the value of the operand1 variable with a "TRACE: "
 * prefix and advances. Because getVar falls back to a literal, an undeclared operand logs its own
 * name.
 */
using ni.serialization;
using ni.utils;

#pragma warning disable 1591

namespace ni.manuscript.expressions
{
public class TraceExpression : BaseExpression
{
    private string myVar1;
    
    public TraceExpression() : base("trace")
    {
    }

    override public IManuscriptExpression create()
    {
        return new TraceExpression();
    }

    #region ISerializable implementation
    override public void serialize(JsonSerializer serializer)
    {
        base.serialize(serializer);
        serializer.add("operand1", myVar1);
    }
    
    override public void unSerialize(JsonSerializer serializer)
    {
        myVar1 = serializer.getString("operand1", string.Empty);
        base.unSerialize(serializer);
    }
    #endregion

    override public bool execute(Manuscript script, float deltaTime)
    {
        log.i("red", "debug", "TRACE: " + script.getVar(myVar1).getValue());
        return true;
    }
}
}

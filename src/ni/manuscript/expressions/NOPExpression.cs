/*
 * Placeholder built for unknown commands: it writes and reads nothing and, through the inherited
 * execute, advances at once.
 */
using ni.serialization;

#pragma warning disable 1591

namespace ni.manuscript.expressions
{
public class NOPExpression : BaseExpression
{
    public NOPExpression() : base("nope")
    {
    }

    override public IManuscriptExpression create()
    {
        return new NOPExpression();
    }
    
    #region ISerializable implementation
    override public void serialize(JsonSerializer serializer)
    {
    }
    
    override public void unSerialize(JsonSerializer serializer)
    {
    }
    #endregion
}
}

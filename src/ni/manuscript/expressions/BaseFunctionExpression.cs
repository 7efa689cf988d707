/*
 * Adds a result variable name, stored under "result", to the base command for commands that write
 * an output.
 */
using ni.serialization;

#pragma warning disable 1591

namespace ni.manuscript.expressions
{
public class BaseFunctionExpression : BaseExpression
{
    protected string myResultVarName; 
    
    public BaseFunctionExpression(string command) : base (command)
    {
    }

    override public IManuscriptExpression create()
    {
        return new BaseFunctionExpression(this.getCommand());
    }
    
    #region ISerializable implementation
    public override void serialize(JsonSerializer serializer)
    {
        if (string.IsNullOrEmpty(myResultVarName) == false)
        {
            serializer.add("result", myResultVarName);
        }
        base.serialize(serializer);
    }
    
    public override void unSerialize(JsonSerializer serializer)
    {
        // A missing key leaves the name empty rather than null, so callers can pass it to getVar
        // and string checks without null handling.
        myResultVarName = serializer.getString("result", string.Empty);
        base.unSerialize(serializer);
    }
    #endregion
}
}

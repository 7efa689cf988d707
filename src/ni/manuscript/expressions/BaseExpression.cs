/*
 * Serves as the base for every script command, holding the command key used to find its prototype
 * and an optional label that gotoLabel searches for. The default execute does nothing and returns
 * true, so the script advances.
 */
using ni.serialization;

#pragma warning disable 1591

namespace ni.manuscript.expressions
{
public class BaseExpression : IManuscriptExpression, ISerializable
{
    string myCommand; 
    string myLabel;
    
    public BaseExpression(string command)
    {
        myCommand = command;
    }
    
    public string getCommand()
    {
        return myCommand;
    }
    
    public string getLabel()
    {
        return myLabel;
    }

    public virtual IManuscriptExpression create()
    {
        return new BaseExpression(myCommand);
    }
    
    #region ISerializable implementation
    public virtual void serialize(JsonSerializer serializer)
    {
        serializer.add("cmd", myCommand);
        if (string.IsNullOrEmpty(myLabel) == false)
        {
            serializer.add("label", myLabel);
        }
    }
    
    /// <summary>
    /// Only the label is read; the command key comes from the prototype's constructor, not from
    /// "cmd".
    /// </summary>
    public virtual void unSerialize(JsonSerializer serializer)
    {
        myLabel = serializer.getString("label", null);
    }
    #endregion

    public virtual bool execute(Manuscript script, float deltaTime)
    {
        return true;
    }
    
    virtual public void clear()
    {
    }
}
}

/*
 * Implements the "allCompletedExpression" command, which tests its nested commands once and
 * records whether all of them finished instead of waiting. It runs children in order and writes
 * "false" to the result variable at the first child that returns false, skipping the rest. If none
 * returns false it writes "true", and it advances either way.
 */
using ni.serialization;

#pragma warning disable 1591

namespace ni.manuscript.expressions
{
public class AllCompletedExpression : BaseExpression
{
    private IManuscriptExpression[] myCommands = new IManuscriptExpression[0];
    protected string myResultVarName;
 
    public AllCompletedExpression() : base("allCompletedExpression")
    {
    }

    override public IManuscriptExpression create()
    {
        return new AllCompletedExpression();
    }
    
    override public void serialize(JsonSerializer serializer)
    {
        base.serialize(serializer);
        
        if (string.IsNullOrEmpty(myResultVarName) == false)
        {
            serializer.add("result", myResultVarName);
        }
        
        if (myCommands.Length > 0)
        {
                JsonSerializer.Array arr = serializer.addArray("commands");
                for (int i=0; i<myCommands.Length; i++)
                {
                    IManuscriptExpression command = myCommands[i];
                    command.serialize(arr.addItem());
                }
        }
    }
    
    override public void unSerialize(JsonSerializer serializer)
    {
        base.unSerialize(serializer);
        
        // A missing key leaves the name empty, and getVar then yields a temporary, so the outcome
        // is not kept.
        myResultVarName = serializer.getString("result", string.Empty);
        
        JsonSerializer.Array arr = serializer.getArray("commands");
        if (arr != null)
        {
            myCommands = new IManuscriptExpression[arr.size()];
            for (int i=0; i<arr.size(); ++i)
            {
                JsonSerializer item = arr.getItem(i); 
                myCommands[i] = Manuscript.createExpression(item);
                myCommands[i].unSerialize(item);
            }
        }
    }

    /// <summary>
    /// Example: with children a, b and c where b returns false, the result becomes "false" and c is
    /// not executed on this call.
    /// </summary>
    override public bool execute(Manuscript script, float deltaTime)
    {
        VarExpression result = script.getVar(myResultVarName);
        for (int i=0; i<myCommands.Length; ++i)
        {
            IManuscriptExpression exp = myCommands[i];
            if (exp.execute(script, deltaTime) == false)
            {
                result.setValue(false);
                return true;
            } 
        }
        
        result.setValue(true);
        return true;
    }
    
    /// <summary>
    /// execute never calls this; it runs only when a containing command clears it.
    /// </summary>
    override public void clear()
    {
        base.clear();
       
        for (int i=0; i<myCommands.Length; ++i)
        {
            myCommands[i].clear();
        }
    }
}
}

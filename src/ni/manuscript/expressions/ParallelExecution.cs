/*
 * Implements the "parallel" command, which steps its nested commands side by side, one step each
 * per call, in a mode read from "executeAll". By default it waits: children run in order until one
 * returns true, which clears every child and advances, so the first to finish ends the command and
 * later children are skipped on that call. With executeAll set, every child gets one step and the
 * command advances on that same call whatever the children returned.
 */
using ni.serialization;

#pragma warning disable 1591

namespace ni.manuscript.expressions
{
public class ParallelExecution : BinaryFunctionExpression
{
 
    private bool executeAll;
    private IManuscriptExpression[] myCommands = new IManuscriptExpression[0];

    public ParallelExecution() : base("parallel")
    {
    }

    override public IManuscriptExpression create()
    {
        return new ParallelExecution();
    }

    override public void serialize(JsonSerializer serializer)
    {
        base.serialize(serializer);
        serializer.add("executeAll", executeAll);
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
        
        executeAll = serializer.getBool("executeAll", false);
        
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

    override public bool execute(Manuscript script, float deltaTime)
    {
        for (int i=0; i<myCommands.Length; ++i)
        {
            IManuscriptExpression exp = myCommands[i];
            if (exp.execute(script, deltaTime) == true)
            {
                if (executeAll == false)
                {
                    // Clearing resets nested containers so a later run of this command starts
                    // fresh.
                    clear();
                    return true;
                } 
            } 
        }
        
        if (executeAll == true)
        {
            return true;
        }
        
        // No child finished, so the command runs again on the next call with every child stepped
        // again.
        return false;
    }
    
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

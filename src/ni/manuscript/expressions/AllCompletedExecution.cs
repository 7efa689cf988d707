/*
 * Implements the "allCompleted" command, which waits until all of its nested commands report done
 * in the same pass. Each call starts over at the first child and stops at the first one returning
 * false, so children after it do not run on that call and children before it run again. When every
 * child returns true, all children are cleared and the command advances.
 */
using ni.serialization;

#pragma warning disable 1591

namespace ni.manuscript.expressions
{
public class AllCompletedExecution : BaseExpression
{
    private IManuscriptExpression[] myCommands = new IManuscriptExpression[0];
 
    public AllCompletedExecution() : base("allCompleted")
    {
    }

    override public IManuscriptExpression create()
    {
        return new AllCompletedExecution();
    }

    override public void serialize(JsonSerializer serializer)
    {
        base.serialize(serializer);
        
        // The "commands" key is omitted when empty; unSerialize then keeps the empty array, and
        // execute advances at once.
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
            if (exp.execute(script, deltaTime) == false)
            {
                return false;
            } 
        }
        
        // Clearing lets nested ParallelExecution or AllCompletedExecution children reset their own
        // children before this command can run again.
        clear();
        return true;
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

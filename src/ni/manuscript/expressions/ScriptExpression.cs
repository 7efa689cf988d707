/*
 * Implements the "script" command, which runs another named script inside this one, one of its
 * steps per call, until it finishes.
 */
using ni.serialization;

#pragma warning disable 1591

namespace ni.manuscript.expressions
{
public class ScriptExpression : BaseExpression
{
    private string myName;
    private Manuscript myScript;
    
    public ScriptExpression() : base("script")
    {
    }

    override public IManuscriptExpression create()
    {
        return new ScriptExpression();
    }

    #region ISerializable implementation
    override public void serialize(JsonSerializer serializer)
    {
        base.serialize(serializer);
        serializer.add("name", myName);
    }
    
    override public void unSerialize(JsonSerializer serializer)
    {
        myName = serializer.getString("name", string.Empty);
        base.unSerialize(serializer);
    }
    #endregion
    
    override public bool execute(Manuscript script, float deltaTime)
    {
        // The nested script is fetched and restarted only on the first call of each run; later
        // calls continue where it stopped.
        if (myScript == null)
        {
            myScript = ManuscriptEngine.getScript(myName);
            myScript.reset();
        }
        
        // The parent link exists only for this step, letting the nested script read and write the
        // caller's variables.
        myScript.setParentScript(script);
        myScript.execute(deltaTime);
        myScript.setParentScript(null);
        
        if (myScript.isMarkedToRemove())
        {
            // Dropping the reference makes the next run fetch and reset the script again.
            myScript = null;
            return true;
        }
        
        return false;
    }
}
}

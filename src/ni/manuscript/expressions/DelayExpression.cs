/*
 * Implements the "delay" command, which holds the script for a time given in milliseconds under
 * "time", counting down by each frame's deltaTime.
 */
using ni.serialization;

#pragma warning disable 1591

namespace ni.manuscript.expressions
{
public class DelayExpression : BaseExpression
{
    private int myTime;
    private float myFloatTime;
    private float myRemainingTime;
    
    public DelayExpression() : base("delay") 
    {
    }

    override public IManuscriptExpression create()
    {
        return new DelayExpression();
    }
    
    #region ISerializable implementation
    override public void serialize(JsonSerializer serializer)
    {
        base.serialize(serializer);
        serializer.add("time", myTime.ToString());
    }
    
    override public void unSerialize(JsonSerializer serializer)
    {
        base.unSerialize(serializer);
        
        myTime = serializer.getInt("time", 0);
        myFloatTime = myTime / 1000f;
        myRemainingTime = myFloatTime;
    }
    #endregion
    
    /// <summary>
    /// With 500 ms and 0.2 s frames, the remaining time goes 0.3, 0.1, -0.1, so the third call
    /// returns true. The timer is refilled then, so the same command waits the full time again when
    /// a goto loops back to it.
    /// </summary>
    override public bool execute(Manuscript script, float deltaTime)
    {
        myRemainingTime -= deltaTime;
        if (myRemainingTime < 0)
        {
            myRemainingTime = myFloatTime;
            return true;
        }
        
        return false;
    }
}
}

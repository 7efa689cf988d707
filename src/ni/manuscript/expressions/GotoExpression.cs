/*
 * Implements the "goto" command, which jumps to the command carrying the given label, or to the
 * end for endOfScript.
 */
using ni.serialization;

#pragma warning disable 1591

namespace ni.manuscript.expressions
{
public class GotoExpression : BaseExpression
{
    /// <summary>
    /// Jump target, read from and written to the "label" key; separate from the base class's label
    /// field.
    /// </summary>
    private string myLabel;
    
    public GotoExpression() : base("goto")
    {
    }

    override public IManuscriptExpression create()
    {
        return new GotoExpression();
    }
    
    #region ISerializable implementation
    public override void serialize(JsonSerializer serializer)
    {
        base.serialize(serializer);
        serializer.add("label", myLabel);
    }
    
    public override void unSerialize(JsonSerializer serializer)
    {
        myLabel = serializer.getString("label", string.Empty);
    }
    #endregion

    /// <summary>
    /// Returns false so the script does not step past the jump target.
    /// </summary>
    override public bool execute(Manuscript script, float deltaTime)
    {
        script.gotoLabel(myLabel);
        return false;
    }
}
}

/*
 * Implements the "closeFogScreen" command, which calls TutorialManager.closeFogScreen and advances
 * in the same step.
 */
using ni.game.tutorial;

#pragma warning disable 1591

namespace ni.manuscript.expressions.functions
{
public class CloseFogScreen : BaseFunctionExpression
{
    public CloseFogScreen() : base("closeFogScreen")
    {
    }

    override public IManuscriptExpression create()
    {
        return new CloseFogScreen();
    }

    override public bool execute(Manuscript script, float deltaTime)
    {
        TutorialManager.closeFogScreen();
        
        return true;
    }
}
}

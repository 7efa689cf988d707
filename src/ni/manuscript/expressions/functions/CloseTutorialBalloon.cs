/*
 * Implements the "closeTutorialBalloon" command, which calls TutorialManager.removeBalloon and
 * advances in the same step.
 */
using ni.game.tutorial;

#pragma warning disable 1591

namespace ni.manuscript.expressions.functions
{
public class CloseTutorialBalloon : BaseFunctionExpression
{
    public CloseTutorialBalloon() : base("closeTutorialBalloon")
    {
    }

    override public IManuscriptExpression create()
    {
        return new CloseTutorialBalloon();
    }

    override public bool execute(Manuscript script, float deltaTime)
    {
        TutorialManager.removeBalloon();
        return true;
    }
}
}

/*
 * Implements the "addTutorialObject" command, which hands the GameObject in the operand1
 * variable's object slot to TutorialManager.addObject and advances; a value that is not a
 * GameObject arrives as null.
 */
using ni.game.tutorial;
using UnityEngine;

#pragma warning disable 1591

namespace ni.manuscript.expressions.functions
{
public class AddTutorialObject : BinaryFunctionExpression
{
    public AddTutorialObject() : base("addTutorialObject")
    {
    }

    override public IManuscriptExpression create()
    {
        return new AddTutorialObject();
    }

    override public bool execute(Manuscript script, float deltaTime)
    {
        VarExpression varObjectEx = script.getVar(myVar1);
        GameObject varObject = varObjectEx.getValueAsObject() as GameObject;
        TutorialManager.addObject(varObject);
        
        return true;
    }
}
}

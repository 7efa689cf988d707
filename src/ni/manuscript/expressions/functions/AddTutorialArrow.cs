/*
 * Implements the "addTutorialArrow" command, which creates a tutorial arrow, registers it with
 * TutorialManager, and places it on the line from an origin to a target object, a set distance
 * short of the target. The target is the GameObject held in the "pointObject" variable's object
 * slot. The origin is an object named TalkingHead if one is found, or else the new arrow's own
 * position.
 */
using System.Globalization;
using ni.game.based;
using ni.game.tutorial;
using ni.serialization;
using ni.utils;

using UnityEngine;

#pragma warning disable 1591

namespace ni.manuscript.expressions.functions
{
public class AddTutorialArrow : BinaryFunctionExpression
{
    private string myPointObjectVarName;
    private string myDistance;    

    public AddTutorialArrow() : base("addTutorialArrow")
    {
    }

    override public IManuscriptExpression create()
    {
        return new AddTutorialArrow();
    }

    override public void serialize(JsonSerializer serializer)
    {
        base.serialize(serializer);
        serializer.add("pointObject", myPointObjectVarName);
        serializer.add("distance", myDistance);
    }

    override public void unSerialize(JsonSerializer serializer)
    {
        myDistance = serializer.getString("distance", string.Empty);
        myPointObjectVarName = serializer.getString("pointObject", string.Empty);
        base.unSerialize(serializer);
    }

    override public bool execute(Manuscript script, float deltaTime)
    {
        TutorialArrow ta = BaseObject.createObject<TutorialArrow>(null, true);
        TutorialManager.addArrow(ta.gameObject);
        
        // The distance is given in hundredths, so "200" becomes 2.
        float d = float.Parse(myDistance, CultureInfo.InvariantCulture)/100;
        
		VarExpression varObjectEx = script.getVar(myPointObjectVarName);
		GameObject varObject = varObjectEx.getValueAsObject() as GameObject;
        Vector3 pointPos = new UnityEngine.Vector3(varObject.transform.position.x, varObject.transform.position.y, 0);
        
        Vector3 finalPos;
        Transform TalkingHead = BaseObject.findChildByNameDeep(null, "TalkingHead");
        if(null != TalkingHead) 
        {
            Transform talkingHeadTransform = TalkingHead.transform;
            finalPos = new UnityEngine.Vector3(talkingHeadTransform.position.x, talkingHeadTransform.position.y, 0);
        }
        else
        {
            finalPos = new UnityEngine.Vector3(ta.transform.position.x, ta.transform.position.y, 0);
        }
        
        // Example: with target (4,3), origin (0,0) and distance "100", d is 1, direction becomes
        // (0.8,0.6), and the arrow lands at (3.2,2.4) in x and y.
        Vector3 direction = pointPos - finalPos;
        // Scales the direction to length d. With d = 2 the arrow sits 2 units back from the
        // target. A zero-length direction divides by zero.
        direction *= d / direction.magnitude;
        
        ni.ai.steering.SteeringVelocityUtils.lookAtDirection(direction, ta.transform, 360f);

        Vector3 finalPositionArrow = pointPos - direction; 
        ta.transform.position = finalPositionArrow.SetZ(-1.0f); 
        // Parenting after placing keeps the arrow's world position and makes it follow the target.
        ta.transform.parent = varObject.transform;
        ta.setup(d);
        
        return true;
    }
}
}

/*
 * Script commands for a manuscript interpreter, each registered under the name passed to its base
 * constructor, with create() returning a new, unconfigured instance of the same class. unSerialize
 * reads a command's JSON fields and serialize writes them back; several of these fields name
 * script variables that execute resolves through script.getVar at run time. execute does the work
 * and returns true once the command is finished. The waiting commands instead add up deltaTime
 * across calls and return false until their condition, a timeout or a jump through
 * script.gotoLabel ends them, and they keep per-run counters that clear() resets so the same
 * instance can run again. Most commands act through singletons on Core and static helpers on
 * TutorialManager and BaseObject.
 */
using System.Globalization;
using ni.game.based;
using UnityEngine;
using ni.manuscript;
using ni.serialization;

using ni.game.tutorial;
using ni.utils.math;

namespace ni.manuscript.expressions.functions
{
/// <summary>
/// Shows a tutorial balloon on the first call of a run and then stays pending for the configured
/// delay. When it completes it reloads its countdown, so a later run shows a new balloon.
/// </summary>
public class OpenTutorialBalloon : BinaryFunctionExpression
{
    private ni.ui.tooltip.TutorialBalloon myMessageBox;
    /// <summary>
    /// Name of the script variable whose value becomes the balloon text, not the text itself.
    /// </summary>
    private string myText;
    /// <summary>
    /// Delay as written in JSON, in milliseconds; it is kept as a string so serialize can leave it
    /// out when empty.
    /// </summary>
    private string myTime;
    /// <summary>
    /// Countdown in seconds. It equals myFloatTime only before the first call of a run, and execute
    /// uses that to detect the first call.
    /// </summary>
    private float myRemainingTime;
    /// <summary>
    /// Raw number from JSON, divided by 100 before use, so "250" becomes 2.5; the same holds for
    /// myMoveX.
    /// </summary>
    private string myDistance;
    private string myMoveX;
    /// <summary>
    /// Delay in seconds; unSerialize overwrites this initial value of 1 with 0 or the parsed delay.
    /// </summary>
    private float myFloatTime = 1;

    public OpenTutorialBalloon() : base("tutorialBalloon")
    {
    }

    public override IManuscriptExpression create()
    {
        return new OpenTutorialBalloon();
    }

    public override void serialize(JsonSerializer serializer)
    {
        base.serialize(serializer);
        // text, distance and move_x are written even when empty, while delay is written only when
        // set, which matches the empty default in unSerialize.
        serializer.add("text", myText);
        if (!string.IsNullOrEmpty(myTime))
            serializer.add("delay", myTime);
        serializer.add("distance", myDistance);
        serializer.add("move_x", myMoveX);
    }

    public override void unSerialize(JsonSerializer serializer)
    {
        myText = serializer.getString("text", string.Empty);
        myDistance = serializer.getString("distance", string.Empty);
        myMoveX = serializer.getString("move_x", string.Empty);
        myTime = serializer.getString("delay", string.Empty);
        if (string.IsNullOrEmpty(myTime))
        {
            // With no delay the countdown starts at zero, so the call that shows the balloon also
            // finishes it once a positive deltaTime is subtracted.
            myFloatTime = 0;
        }
        else
        {
            // Milliseconds to seconds: "1500" gives 1.5. The invariant culture makes a decimal
            // point parse the same under any system locale.
            myFloatTime = float.Parse(myTime, CultureInfo.InvariantCulture) / 1000f;
        }
        // Arms the first-call test in execute.
        myRemainingTime = myFloatTime;

        base.unSerialize(serializer);
    }

    public override bool execute(Manuscript script, float deltaTime)
    {
        // True only on the first call of a run, because the countdown is set back to myFloatTime
        // when a run completes.
        if (myRemainingTime == myFloatTime)
        {
            // First Time
            VarExpression message = script.getVar(myText);

            myMessageBox = BaseObject.createObject<ni.ui.tooltip.TutorialBalloon>(null, true);
            // The balloon text is the current value of the variable named by myText.
            myMessageBox.setBalloonText(message.getValue());

            // Distance and horizontal move are optional, and an empty or invalid string leaves
            // that property of the balloon untouched.
            if (ni.utils.str.StringUtils.isValidString(myDistance))
            {
                // Divided by 100: "250" becomes 2.5.
                float distance = float.Parse(myDistance, CultureInfo.InvariantCulture) / 100f;
                myMessageBox.setTargetDistance(distance);
            }

            if (ni.utils.str.StringUtils.isValidString(myMoveX))
            {
                float moveX = float.Parse(myMoveX, CultureInfo.InvariantCulture) / 100f;
                myMessageBox.setMoveX(moveX);
            }

            // Every setter runs before setup(null) and before the balloon is registered with the
            // tutorial manager and added as a tooltip window.
            myMessageBox.setup(null);
            TutorialManager.addBalloon(myMessageBox.gameObject);
            Core.windowManager.addWindow(myMessageBox, ni.ui.WindowType.Tooltip);
        }

        // Example: a 1.5 s delay at 0.5 s per call finishes on the fourth call (1.0, 0.5, 0.0,
        // then -0.5), because the test is strictly below zero.
        myRemainingTime -= deltaTime;
        if (myRemainingTime < 0)
        {
            // Restoring the full delay re-arms the first-call test, so the next run creates a
            // fresh balloon.
            myRemainingTime = myFloatTime; // repeat
            return true;
        }

        return false;
    }

}

	/// <summary>
	/// Reads a tag from the variable named by myVar1 and stores an active GameObject with that tag
	/// in the result variable. Unity returns null when no object matches. The command finishes in
	/// one call.
	/// </summary>
	public class FindByTagExpression : BinaryFunctionExpression
    {
        public FindByTagExpression() : base("findByTag")
        {
        }

        public override IManuscriptExpression create()
        {
            return new FindByTagExpression();
        }

        public override bool execute( Manuscript script, float deltaTime )
        {
            VarExpression tagVar = script.getVar(myVar1);

            GameObject obj = UnityEngine.GameObject.FindWithTag(tagVar.getValue());
            
            VarExpression result = script.getVar(myResultVarName);
            result.setObjectValue(obj);
            
            return true;
   
            
        }

    }

    /// <summary>
    /// myVar1 names a variable holding a GameObject, and myVar2 names one holding a layer name. The
    /// layer index comes from LayerMask.NameToLayer, which gives -1 for an unknown name.
    /// </summary>
    public class SetObjectLayer : BinaryFunctionExpression
    {

        public SetObjectLayer() : base("setObjectLayer")
        {
        }

        public override IManuscriptExpression create()
        {
            return new SetObjectLayer();
        }

        public override bool execute( Manuscript script,  float deltaTime )
        {

            VarExpression obj = script.getVar(myVar1);
            VarExpression layer = script.getVar(myVar2);

            var myObject = obj.getValueAsObject() as GameObject;

            BaseObject.setLayerDeep(myObject.transform, LayerMask.NameToLayer(layer.getValue()) );
           return true;
        }

    }

    /// <summary>
    /// Copies the value of a calculation variable, converted to float, into the script's result
    /// variable.
    /// </summary>
    public class GetCalcVar : BinaryFunctionExpression
    {
        /// <summary>
        /// Name of the script variable whose value is the calculation variable's name.
        /// </summary>
        private string myCalcVar;

        public GetCalcVar() : base("getCalcVar")
        {
        }

        public override IManuscriptExpression create()
        {
            return new GetCalcVar();
        }

        public override void serialize(JsonSerializer serializer)
        {
            base.serialize(serializer);
            serializer.add("calcvar", myCalcVar);
        }

        public override void unSerialize(JsonSerializer serializer)
        {
            myCalcVar = serializer.getString("calcvar", string.Empty);
            base.unSerialize(serializer);
        }

        public override bool execute( Manuscript script, float deltaTime )
        {
            VarExpression calcVarName = script.getVar(myCalcVar);
            // Core.logicManager is searched before Core.globalLogicManager, so a variable found in
            // the first hides one with the same name in the second.
            var calcVar = Core.logicManager.getVariable(calcVarName.getValue());
            if (calcVar == null)
            {
                calcVar = Core.globalLogicManager.getVariable(calcVarName.getValue());
            }
            if (calcVar == null)
            {
                Debug.LogError("Cannot find CalcVar:" + calcVarName.getValue());
            }
            
            
            VarExpression result = script.getVar(myResultVarName);
            result.setValue(TypeConvert.asFloat(calcVar.getValue()));
            return true;
        }

    }


    /// <summary>
    /// Opens the window named by the value of myVar1 at the origin, with the window type taken from
    /// the value of myVar2.
    /// </summary>
    public class OpenWindow : BinaryFunctionExpression
    {
        public OpenWindow() : base("openWindow")
        {
        }

        public override IManuscriptExpression create()
        {
            return new OpenWindow();
        }

        public override bool execute( Manuscript script, float deltaTime )
        {
            VarExpression windowName = script.getVar(myVar1);
            VarExpression type = script.getVar(myVar2);
            // Popup is the fallback, so any type string other than the four cases below, including
            // an empty one, opens a popup. Matching is exact and case-sensitive, so "hud" also
            // gives Popup.
            var windowType = ni.ui.WindowType.Popup;
            switch (type.getValue())
            {
                case "System":
                    windowType = ni.ui.WindowType.System;
                    break;
                case "Form":
                    windowType = ni.ui.WindowType.Form;
                    break;
                case "HUD":
                    windowType = ni.ui.WindowType.HUD;
                    break;
                case "Tooltip":
                    windowType = ni.ui.WindowType.Tooltip;
                    break;
            }


            Core.windowManager.openWindow<ui.UIWindowBaseObject>(windowName.getValue(), windowType, Vector3.zero);
            return true;
        }

    }


    /// <summary>
    /// Sets the global pause flag from the boolean value of the variable named by myVar1, so the
    /// same command both pauses and resumes.
    /// </summary>
    public class PauseGameplayExpression : BinaryFunctionExpression
    {

        public PauseGameplayExpression() : base("pauseGameplay")
        {
        }

        public override IManuscriptExpression create()
        {
            return new PauseGameplayExpression();
        }

        public override bool execute( Manuscript script, float deltaTime )
        {
            VarExpression pause = script.getVar(myVar1);

           
            ni.time.TimeManager.setPause(pause.getValueAsBool());
            return true;


        }

    }

    /// <summary>
    /// Starts the level manager's shading tween. It takes no operands and finishes in one call.
    /// </summary>
    public class ShadingInScreen : BaseFunctionExpression
    {

        public ShadingInScreen() : base("shadingInScreen")
        {
        }

        public override IManuscriptExpression create()
        {
            return new ShadingInScreen();
        }


        public override bool execute(Manuscript script, float deltaTime)
        {
            Core.levelManager.createShadingTween(null);
            return true;
        }

    }

    /// <summary>
    /// Starts the unshading tween with a fixed 0.5f argument. It takes no operands.
    /// </summary>
    public class ShadingOutScreen : BaseFunctionExpression
    {

        public ShadingOutScreen() : base("shadingOutScreen")
        {
        }

        public override IManuscriptExpression create()
        {
            return new ShadingOutScreen();
        }


        public override bool execute(Manuscript script, float deltaTime)
        {
            Core.levelManager.createUnshadingTween(0.5f);
            return true;
        }

    }


    /// <summary>
    /// Passes a sprite path to the tutorial fog. Unlike most commands here, the path is used
    /// literally rather than looked up as a script variable.
    /// </summary>
    public class CustomFogScreen : BaseFunctionExpression
    {
        private string spritePath;

        public CustomFogScreen() : base("customFogScreen")
        {
        }

        public override IManuscriptExpression create()
        {
            return new CustomFogScreen();
        }

        public override void serialize(JsonSerializer serializer)
        {
            base.serialize(serializer);
            serializer.add("path", spritePath.ToString());
        }

        public override void unSerialize(JsonSerializer serializer)
        {
            base.unSerialize(serializer);
            spritePath = serializer.getString("path", string.Empty);
        }
        public override bool execute( Manuscript script, float deltaTime )
        {
            TutorialManager.setCustomFog(spritePath);
            return true;
        }

    }
    

    /// <summary>
    /// Searches for an object by name on each call until it appears, the timeout runs out or a jump
    /// is taken.
    /// </summary>
    public class FindByNameExpression : BinaryFunctionExpression
    {
        /// <summary>
        /// Name of the script variable holding the jump label used on timeout.
        /// </summary>
        private string myGoto;
        /// <summary>
        /// Timeout as written in JSON, in milliseconds, where "-1" means wait without limit.
        /// </summary>
        private string myTimeout;
        private float myTimeoutFloat;
        /// <summary>
        /// Seconds waited so far in the current run; clear() resets it.
        /// </summary>
        private float myCurrentTimeout;
        
        public FindByNameExpression() : base("findByName")
        {
        }

        public override IManuscriptExpression create()
        {
            return new FindByNameExpression();
        }

        public override void serialize(JsonSerializer serializer)
        {
            base.serialize(serializer);
            if (!string.IsNullOrEmpty(myGoto))
            {
                serializer.add("goto", myGoto);
            }

            if (!string.IsNullOrEmpty(myTimeout))
            {
                serializer.add("timeout", myTimeout);
            }
            
        }

        public override void unSerialize(JsonSerializer serializer)
        {
            myGoto = serializer.getString("goto", string.Empty);
            myTimeout = serializer.getString("timeout", string.Empty);
            // An empty timeout gives 0, so a failed first search already times out and the search
            // is tried exactly once.
            if (string.IsNullOrEmpty(myTimeout))
            {
                myTimeoutFloat = 0;
            }
            else if (myTimeout == "-1")
            {
                // float.MaxValue is out of reach of summed frame times, so the search repeats
                // until it succeeds.
                myTimeoutFloat = float.MaxValue;
            }
            else
            {
                // "2000" gives 2 seconds.
                myTimeoutFloat = float.Parse(myTimeout, CultureInfo.InvariantCulture) / 1000f;
            }
            
            base.unSerialize(serializer);
        }

        public override bool execute( Manuscript script, float deltaTime )
        {

            VarExpression findName = script.getVar(myVar1);

            Debug.Log("search for: " + findName.getValue());
            
            var result = ni.game.based.BaseObject.findChildByNameDeep(null, findName.getValue());
            if (result != null)
            {
                Debug.Log("FOUND");
                 VarExpression resultVar = script.getVar(myResultVarName);
            // The result variable gets the gameObject of the found object.
            resultVar.setObjectValue(result.gameObject);
            
                // clear() runs before returning so that a later run of this instance waits the
                // full timeout again.
                clear();
                    return true;
            }
            
            // Time is counted only after a failed search, so a success on the last allowed call
            // still wins.
            myCurrentTimeout += deltaTime;
            if (myCurrentTimeout >= myTimeoutFloat)
            {
                if (!string.IsNullOrEmpty(myGoto))
                {
                    VarExpression gotoLabelVar = script.getVar(myGoto);
                    clear();
                    // The jump target is the value of the variable named by myGoto, and the result
                    // of gotoLabel becomes this command's result.
                    return script.gotoLabel(gotoLabelVar.getValue());

                }
                else
                {
                    
                    Debug.LogError("FindByNameExpression: cannot find object by name - " + findName.getValue());
                    clear();
                    // Without a label the timeout only logs and finishes, leaving the result
                    // variable unchanged.
                    return true;
                }
            }

            return false;
        }
        
        public override void clear()
        {
            base.clear();
            myCurrentTimeout = 0;
        }


    }


    /// <summary>
    /// Hands the value of the myVar1 variable to the tutorial manager for removal. A value that is
    /// not a GameObject arrives as null through the 'as' cast.
    /// </summary>
    public class RemoveTutorialObject : BinaryFunctionExpression
    {

        public RemoveTutorialObject() : base("removeTutorialObject")
        {
        }

        public override IManuscriptExpression create()
        {
            return new RemoveTutorialObject();
        }

        public override bool execute( Manuscript script, float deltaTime )
        {

            VarExpression objectVar = script.getVar(myVar1);
            GameObject obj = objectVar.getValueAsObject() as GameObject;

            TutorialManager.removeObject(obj);
            return true;

        }

    }

    /// <summary>
    /// Removes the tutorial arrow through the tutorial manager. It takes no operands.
    /// </summary>
    public class RemoveTutorialArrow : BinaryFunctionExpression
    {

        public RemoveTutorialArrow() : base("removeTutorialArrow")
        {
        }

        public override IManuscriptExpression create()
        {
            return new RemoveTutorialArrow();
        }

        public override bool execute( Manuscript script, float deltaTime )
        {

            TutorialManager.removeArrow();
           return true;
        }

    }


    /// <summary>
    /// Removes all tutorial objects through the tutorial manager in one call.
    /// </summary>
    public class RemoveAllTutorialObjects : BinaryFunctionExpression
    {

        public RemoveAllTutorialObjects() : base("removeAllTutorialObjects")
        {
        }

        public override IManuscriptExpression create()
        {
            return new RemoveAllTutorialObjects();
        }
        
        public override bool execute( Manuscript script, float deltaTime )
        {
            TutorialManager.removeAllObjects();
            return true;

        }

    }



    /// <summary>
    /// Sets text on the TextObject component of a GameObject held in a variable. If the object has
    /// no such component, the command does nothing but still finishes.
    /// </summary>
    public class SetTextObject : BinaryFunctionExpression
    {

        public SetTextObject() : base("setTextObject")
        {
        }

        public override IManuscriptExpression create()
        {
            return new SetTextObject();
        }

        public override bool execute( Manuscript script,  float deltaTime )
        {

            VarExpression objectVar = script.getVar(myVar1);
            VarExpression textVar = script.getVar(myVar2);

            var targetObject = (objectVar.getValueAsObject() as GameObject);
            var textObj = targetObject.GetComponent<ni.game.based.text.TextObject>();
            if (textObj != null)
            {
                textObj.setText(textVar.getValue(), string.Empty);
            }

            return true;
        }

    }

    /// <summary>
    /// Finds the target by name instead of taking it from a variable. A missing object or component
    /// is skipped silently after one attempt, whereas FindByNameExpression retries.
    /// </summary>
    public class SetTextFunction : BinaryFunctionExpression
    {

        public SetTextFunction() : base("setTextFunction")
        {
        }

        public override IManuscriptExpression create()
        {
            return new SetTextFunction();
        }

        public override bool execute( Manuscript script,  float deltaTime )
        {

            VarExpression objectNameVar = script.getVar(myVar1);
            VarExpression textVar = script.getVar(myVar2);
            
            var objTransform = ni.game.based.BaseObject.findChildByNameDeep(null, objectNameVar.getValue());
            if ( objTransform != null)
            {
                var textObject = objTransform.GetComponent<ni.game.based.text.TextObject>();
            
                if (textObject != null)
                {
                    textObject.setText(textVar.getValue(), string.Empty);
                }
            }

            return true;
        }

    }
    
    
     /// <summary>
     /// Waits until a calculation variable compares true against a value, checking once per call.
     /// </summary>
     public class WaitForCalcVar : BinaryFunctionExpression
    {
        private string myGoto;
        private string myTimeout;
        private float myTimeoutFloat;
        private float myCurrentTimeout;
        
        /// <summary>
        /// Names of the script variables holding the operator, the calculation variable's name and
        /// the comparison value.
        /// </summary>
        private string myOp;
        private string myCalcVar;
        private string myValue;
        
        public WaitForCalcVar() : base("waitForCalcVar")
        {
        }

        public override IManuscriptExpression create()
        {
            return new WaitForCalcVar();
        }

        public override void serialize(JsonSerializer serializer)
        {
            base.serialize(serializer);
            if (!string.IsNullOrEmpty(myGoto))
            {
                serializer.add("goto", myGoto);
            }

            if (!string.IsNullOrEmpty(myTimeout))
            {
                serializer.add("timeout", myTimeout);
            }
           
            serializer.add("op", myOp);
            serializer.add("calcvar", myCalcVar);
            serializer.add("value", myValue);
        }

        public override void unSerialize(JsonSerializer serializer)
        {
            myOp = serializer.getString("op", string.Empty);
            myCalcVar = serializer.getString("calcvar", string.Empty);
            myValue = serializer.getString("value", string.Empty);
            
            myGoto = serializer.getString("goto", string.Empty);
            myTimeout = serializer.getString("timeout", string.Empty);
            // Here an empty timeout means waiting without limit, while in FindByNameExpression it
            // means a single try. "-1" gets no special case and parses to -0.001 s, so the first
            // failed check already times out.
            if (string.IsNullOrEmpty(myTimeout))
            {
                myTimeoutFloat = float.MaxValue;
            }
            else
            {
                myTimeoutFloat = float.Parse(myTimeout, CultureInfo.InvariantCulture)/1000f;
            }
            base.unSerialize(serializer);
        }

        public override bool execute( Manuscript script, float deltaTime )
        {
            // Wrapping _execute resets the timer in one place for every finishing path. A false
            // result keeps the time already counted for the next call.
            var result = _execute(script, deltaTime);
            if (result)
                clear();
            
            return result;
        }

        public bool _execute( Manuscript script, float deltaTime )
        {
            VarExpression calcVarName = script.getVar(myCalcVar);
            var calcVar = Core.logicManager.getVariable(calcVarName.getValue());
            if (calcVar == null)
            {
                calcVar = Core.globalLogicManager.getVariable(calcVarName.getValue());
            }

            if (calcVar == null)
            {
                Debug.LogError("Cannot find CalcVar:" + calcVarName.getValue());
            }

            VarExpression value = script.getVar(myValue);
           

            
            VarExpression op = script.getVar(myOp);

            // A missing calculation variable switches on the empty string, which matches no case,
            // so no comparison is made and only the timeout can end the wait. The same holds for
            // an operator other than the six listed.
            switch(calcVar == null ? string.Empty : op.getValue())
            {
                case "==":
                    // Both sides are compared as floats with exact equality: a calc value of "3"
                    // against a value of 3.0 matches, but 2.9999 does not.
                    if (TypeConvert.asFloat(calcVar.getValue()) == value.getValueAsFloat())
                    {
                        return true;
                    }

                    break;
                case "!=":
                    if (TypeConvert.asFloat(calcVar.getValue()) != value.getValueAsFloat())
                    {
                        return true;
                    }

                    break;
                case ">=":
                    if (TypeConvert.asFloat(calcVar.getValue()) >= value.getValueAsFloat())
                    {
                        return true;
                    }

                    break;
                case "<=":
                    if (TypeConvert.asFloat(calcVar.getValue()) <= value.getValueAsFloat())
                    {
                        return true;
                    }

                    break;
                case ">":
                    if (TypeConvert.asFloat(calcVar.getValue()) > value.getValueAsFloat())
                    {
                        return true;
                    }

                    break;
                case "<":
                    if (TypeConvert.asFloat(calcVar.getValue()) < value.getValueAsFloat())
                    {
                        return true;
                    }

                    break;
            }
            
            // Reached only when the condition did not hold.
            myCurrentTimeout += deltaTime;
            if (myCurrentTimeout >= myTimeoutFloat)
            {
                if (!string.IsNullOrEmpty(myGoto))
                {
                    VarExpression label = script.getVar(myGoto);

                    // On timeout with a label, the jump result is returned, and when it is true
                    // execute clears the timer.
                    return script.gotoLabel(label.getValue());
                }
                else
                {
                    // Without a label a timeout finishes the same way as success, so the script
                    // cannot tell the two apart.
                    return true;
                }
            }

            return false;
        }
        public override void clear()
        {
            base.clear();
            myCurrentTimeout = 0;
        }
    }
    
    /// <summary>
    /// Finishes on the first call where the window manager reports any click, or when the timeout
    /// runs out, optionally jumping to a label.
    /// </summary>
    public class WaitForClick : BinaryFunctionExpression
    {
        private string myGoto;
        private string myTimeout;
        private float myTimeoutFloat;
        private float myCurrentTimeout;
        
        public WaitForClick() : base("waitForClick")
        {
        }

        public override IManuscriptExpression create()
        {
            return new WaitForClick();
        }

        public override void serialize(JsonSerializer serializer)
        {
            base.serialize(serializer);
            if (!string.IsNullOrEmpty(myGoto))
            {
                serializer.add("goto", myGoto);
            }

            if (!string.IsNullOrEmpty(myTimeout))
            {
                serializer.add("timeout", myTimeout);
            }
           
            
             
        }

        public override void unSerialize(JsonSerializer serializer)
        {
            myGoto = serializer.getString("goto", string.Empty);
            myTimeout = serializer.getString("timeout", string.Empty);
            // An empty timeout waits without limit; otherwise the value is in milliseconds, so
            // "500" gives 0.5 s.
            if (string.IsNullOrEmpty(myTimeout))
            {
                myTimeoutFloat = float.MaxValue;
            }
            else
            {
                myTimeoutFloat = float.Parse(myTimeout, CultureInfo.InvariantCulture)/1000f;
            }
            base.unSerialize(serializer);
        }

        public override bool execute( Manuscript script, float deltaTime )
        {
            // The click is checked before time is added, so a click on the call that would time
            // out still counts as a click.
            var hasClick = Core.windowManager.isAnyClicked();
            if (hasClick)
            {
                clear();
                return true;
            }
            
            myCurrentTimeout += deltaTime;
            if (myCurrentTimeout >= myTimeoutFloat)
            {
                if (!string.IsNullOrEmpty(myGoto))
                {
                    VarExpression gotoLabelVar = script.getVar(myGoto);
                    clear();
                    return script.gotoLabel(gotoLabelVar.getValue());

                }
                else
                {
                    clear();
                    return true;
                }
            }

            return false;
        }
        
        public override void clear()
        {
            base.clear();
            myCurrentTimeout = 0;
        }
    }


    /// <summary>
    /// Listens for ActionEvents through the event router and finishes when one matches the
    /// configured action name or when the timeout passes.
    /// </summary>
    public class WaitForAction : BinaryFunctionExpression
    {
        private string myGoto;
        private string myAction;
        private string myTimeout;
        private float myTimeoutFloat;
        /// <summary>
        /// Resolved once, at registration, from the variable named by myAction, so later changes to
        /// that variable do not affect a wait already in progress.
        /// </summary>
        private string myActionName;
        /// <summary>
        /// Set while a listener is registered, so registration happens only once per run.
        /// </summary>
        private bool myHasListener;
        /// <summary>
        /// Set by eventHandler and read by the next execute call.
        /// </summary>
        private bool myCaught;
        /// <summary>
        /// Kept for eventHandler, which receives only the event and needs the script to write the
        /// result variable.
        /// </summary>
        private Manuscript myScript;

        public WaitForAction() : base("waitForAction")
        {
        }

        public override IManuscriptExpression create()
        {
            return new WaitForAction();
        }

        public override void serialize(JsonSerializer serializer)
        {
            base.serialize(serializer);
            serializer.add("action", myAction);
            if (!string.IsNullOrEmpty(myGoto))
            {
                serializer.add("goto", myGoto);
            }

            if (!string.IsNullOrEmpty(myTimeout))
            {
                serializer.add("timeout", myTimeout);
            }
        }

        public override void unSerialize(JsonSerializer serializer)
        {
            myGoto = serializer.getString("goto", string.Empty);
            myAction = serializer.getString("action", string.Empty);
            myTimeout = serializer.getString("timeout", string.Empty);
            if (string.IsNullOrEmpty(myTimeout))
            {
                myTimeoutFloat = float.MaxValue;
            }
            else
            {
                myTimeoutFloat = float.Parse(myTimeout, CultureInfo.InvariantCulture) / 1000f;
            }

            base.unSerialize(serializer);
        }


        /// <summary>
        /// Called by the event router for each ActionEvent while registered. It records a match
        /// and, when the event has a target, stores the target's GameObject in the result variable.
        /// </summary>
        private void eventHandler(ni.game.gameresources.events.ActionEvent evt)
        {
            if (evt.check(myActionName))
            {

                myCaught = true;
                if (evt.myTarget != null)
                {
                     
                    VarExpression resultVar = myScript.getVar(myResultVarName);
                    resultVar.setObjectValue(evt.myTarget.gameObject);
                }
            }
        }

        /// <summary>
        /// Unlike the other waiting commands, clear() does not reset this; execute zeroes it when
        /// it registers the listener.
        /// </summary>
        private float myCurrentTimeout;

        private ni.events.IListenerHolder myListenerHolder;

        public override bool execute( Manuscript script, float deltaTime )
        {
            // The timeout is tested before a caught action, so if both hold on the same call the
            // command finishes without taking the goto jump.
            myCurrentTimeout += deltaTime;
            if (myCurrentTimeout >= myTimeoutFloat)
            {
                clear();
                return true;
            }

            // Here the label is taken on success, not on timeout as in the other waiting commands.
            if ( myCaught )
            {
                // clear() runs before the jump and removes the listener, so no later event can
                // change the result variable.
                clear();
                if (!string.IsNullOrEmpty(myGoto))
                {
                    var labelVar = script.getVar(myGoto);
                    
                   return script.gotoLabel(labelVar.getValue());
                }
                else
                {
                    return true;
                }
            }

            // Registration waits until the first call, after the checks above. The first call
            // therefore always returns false, and the reset below discards its deltaTime.
            if (!myHasListener)
            {
                myHasListener = true;
                myCurrentTimeout = 0;
                VarExpression actionNameVar = script.getVar(myAction);
                myActionName = actionNameVar.getValue();
                myScript = script;
                myListenerHolder = Core.eventRouter.registerListener<ni.game.gameresources.events.ActionEvent>(eventHandler,true);

            }
 
            return false;
           
        }

        /// <summary>
        /// Unregisters the listener and resets the per-run flags so the next execute registers
        /// afresh; when no listener exists, only the flags are reset.
        /// </summary>
        public override void clear()
        {
            base.clear();
            if (myListenerHolder != null)
            {
                myListenerHolder.unlisten();
                myListenerHolder = null;
            }

            myCaught = false;
            myHasListener = false;
            myScript = null;
        }

    }


    /// <summary>
    /// Writes a new value into a calculation variable and returns its previous value. With the
    /// variable at 3 and myVar1 holding 5, the result variable gets 3 and the calculation variable
    /// becomes 5.
    /// </summary>
    public class SetCalcVar : BinaryFunctionExpression
    {
        private string myCalcVar;

        public SetCalcVar() : base("setCalcVar")
        {
        }

        public override IManuscriptExpression create()
        {
            return new SetCalcVar();
        }

        public override void serialize(JsonSerializer serializer)
        {
            base.serialize(serializer);
            serializer.add("calcvar", myCalcVar);
        }

        public override void unSerialize(JsonSerializer serializer)
        {
            myCalcVar = serializer.getString("calcvar", string.Empty);
            base.unSerialize(serializer);
        }

        public override bool execute( Manuscript script, float deltaTime )
        {
            VarExpression calcVarName = script.getVar(myCalcVar);
            var calcVar = Core.logicManager.getVariable(calcVarName.getValue());
            if (calcVar == null)
            {
                calcVar = Core.globalLogicManager.getVariable(calcVarName.getValue());
            }
            if (calcVar == null)
            {
                Debug.LogError("Cannot find CalcVar:" + calcVarName.getValue());
            }
            
            
            
            // The old value is read before the write below; swapping the two steps would return
            // the new value instead.
            VarExpression result = script.getVar(myResultVarName);
            result.setValue(TypeConvert.asFloat(calcVar.getValue()));
            
            // apply value on calc var
            VarExpression valueVar = script.getVar(myVar1);
            // The write is skipped when getVar gives no variable for myVar1, which leaves the
            // command as a plain read.
            if (valueVar != null)
            {
                calcVar.setValue(valueVar.getValueAsFloat());
            }
  
            
            return true;
        }

    }

    /// <summary>
    /// Plays the sound named by a variable's value. It derives from BaseExpression and declares its
    /// own myVar1 field, which it serializes under "operand1".
    /// </summary>
    public class PlaySoundExpression : BaseExpression
    {
        private string myVar1;


        public PlaySoundExpression() : base("playSound")
        {
        }

        public override IManuscriptExpression create()
        {
            return new PlaySoundExpression();
        }

        public override void serialize(JsonSerializer serializer)
        {
            base.serialize(serializer);
            serializer.add("operand1", myVar1);
        }

        public override void unSerialize(JsonSerializer serializer)
        {
            myVar1 = serializer.getString("operand1", string.Empty);
            base.unSerialize(serializer);
        }

        public override bool execute( Manuscript script, float deltaTime )
        {

            var var1 = script.getVar(myVar1);

            Core.audioManager.playSound(var1.getValue(), false, 8);
           
            return true;


        }

    }
    
    /// <summary>
    /// Stores a boolean under a key, both taken from variables, and saves the profile right after
    /// each write.
    /// </summary>
    public class WriteUserProfileBool : BinaryFunctionExpression
    {

        public WriteUserProfileBool() : base("writeUserProfileBool")
        {
        }

        public override IManuscriptExpression create()
        {
            return new WriteUserProfileBool();
        }

        public override bool execute( Manuscript script,  float deltaTime )
        {

            VarExpression param1 = script.getVar(myVar1);
            VarExpression param2 = script.getVar(myVar2);
            
            Core.userProfile.setBool(param1.getValue(), param2.getValueAsBool());
            Core.userProfile.save();
            
            return true;
        }

    }    

    /// <summary>
    /// Reads a boolean from the user profile using the key in the value of myVar1 and stores it in
    /// the result variable.
    /// </summary>
    public class ReadUserProfile : BinaryFunctionExpression
    {

        public ReadUserProfile() : base("readUserProfile")
        {
        }

        public override IManuscriptExpression create()
        {
            return new ReadUserProfile();
        }

        public override bool execute( Manuscript script, float deltaTime )
        {

            VarExpression keyVar = script.getVar(myVar1);

            
            bool result = Core.userProfile.getBool(keyVar.getValue());
            
            VarExpression resultVar = script.getVar(myResultVarName);
            resultVar.setValue(result);
            
            return true;


        }

    }


    /// <summary>
    /// Destroys a GameObject held in a variable through its BaseObject component. A null value or
    /// one that is not a GameObject makes the command do nothing.
    /// </summary>
    public class DestroyExpression : BinaryFunctionExpression
    {
        public DestroyExpression() : base("destroy")
        {
        }

        public override IManuscriptExpression create()
        {
            return new DestroyExpression();
        }

        public override bool execute( Manuscript script, float deltaTime)
        {
            VarExpression objectVar = script.getVar(myVar1);
            var go = objectVar.getValueAsObject() as GameObject;
            if (go != null)
            {
                
                BaseObject obj = go.GetComponent<BaseObject>();
                obj.destroy();
            }

            return true;
        }

    }


    /// <summary>
    /// Switches the tutorial fog to transparent in one call, with no operands.
    /// </summary>
    public class TransparentFogScreen : BaseFunctionExpression
    {

        public TransparentFogScreen() : base("transparentFogScreen")
        {
        }

        public override IManuscriptExpression create()
        {
            return new TransparentFogScreen();
        }

        
        public override bool execute( Manuscript script, float deltaTime )
        {
            TutorialManager.setFogTransparent();
            return true;
        }

    }


       
    /// <summary>
    /// Switches the tutorial fog to opaque in one call, with no operands.
    /// </summary>
    public class OpaqueFogScreen : BaseFunctionExpression
    {

        public OpaqueFogScreen() : base("opaqueFogScreen")
        {
        }

        public override IManuscriptExpression create()
        {
            return new OpaqueFogScreen();
        }

        
        public override bool execute( Manuscript script, float deltaTime )
        {
            TutorialManager.setFogOpaque();
            return true;
        }

    }
    
    /// <summary>
    /// Opens the tutorial fog screen in one call, with no operands.
    /// </summary>
    public class OpenFogScreen : BaseFunctionExpression
    {

        public OpenFogScreen() : base("openFogScreen")
        {
        }

        public override IManuscriptExpression create()
        {
            return new OpenFogScreen();
        }

        public override bool execute( Manuscript script, float deltaTime )
        {
            TutorialManager.openFogScreen();
            return true;
        }

    }

    public class SuppressTooltips : BinaryFunctionExpression
    {

        public SuppressTooltips() : base("suppressTooltips")
        {
        }

        public override IManuscriptExpression create()
        {
            return new SuppressTooltips();
        }


        public override bool execute( Manuscript script, float deltaTime )
        {
            VarExpression suppressVar = script.getVar(myVar1);
            
            // Only the exact lowercase string "true" turns suppression on, and "True", "1" or any
            // other value turns it off. PauseGameplayExpression instead uses getValueAsBool.
            BaseObject.setSuppressTooltips( suppressVar.getValue() == "true" );
            
            return true;

        }



    }

}

/*
 * Holds one script as an ordered list of command expressions plus a table of named variables, and
 * steps through it one command per execute call. unSerialize builds the list by reading each
 * item's "cmd" key and cloning the matching prototype from the static registry filled in the
 * static constructor, so each script gets its own expression instances. execute runs the command
 * at myCurrentCommand and moves on only when that command returns true. A command returning false
 * runs again on the next call, which is how waits and jumps work. Once the index reaches or passes
 * the list length, the script counts as finished.
 */
using System.Collections.Generic;
using ni.manuscript.expressions;
using ni.serialization;
using ni.utils;
using UnityEngine;

#pragma warning disable 1591

namespace ni.manuscript
{
public class Manuscript : ISerializable
{
    /// <summary>
    /// Variables declared by executed var commands, keyed by name; the first declaration of a name
    /// wins and later ones are ignored.
    /// </summary>
    Dictionary<string, VarExpression> myVars = new Dictionary<string, VarExpression>();
    /// <summary>
    /// Commands in script order; myCurrentCommand indexes into this list.
    /// </summary>
    List<IManuscriptExpression> myExpressions = new List<IManuscriptExpression>();
    
    private string myName;
    private string myType;
    private bool myAutorun;
    /// <summary>
    /// Index of the next command to run; it can end up one past Count, which still counts as
    /// finished.
    /// </summary>
    private int myCurrentCommand;
    /// <summary>
    /// Set only while a ScriptExpression steps this script, so getVar can fall back to the calling
    /// script's variables.
    /// </summary>
    private Manuscript myParentScript;
    private ni.@async.VoidDelegate myCompletedDelegate = null;
    
    public Manuscript(string name)
    {
        myName = name;
    }
    
    /// <summary>
    /// Registers a prototype under its command key; createExpression later hands out fresh copies
    /// of it through create().
    /// </summary>
    public static void addFactoryClass(IManuscriptExpression expressionClass) 
    {
        if (myClasses.ContainsKey(expressionClass.getCommand()))
        {
            Debug.LogError("Expression already in map: " + expressionClass.getCommand());
        }
        
        myClasses.Add(expressionClass.getCommand(), expressionClass);
    }
    
    /// <summary>
    /// Adds to the listeners invoked by completed(); removeCompletedListener drops all of them at
    /// once, not just one.
    /// </summary>
    public void addCompletedListener(ni.@async.VoidDelegate completed)
    {
        myCompletedDelegate += completed;
    }
    
    public void removeCompletedListener()
    {
        myCompletedDelegate = null;
    }
    
    public void setParentScript(Manuscript parent)
    {
        myParentScript = parent;
    }
    
    public string getName()
    {
        return myName;
    }
    
    public bool isAutorun()
    {
        return myAutorun;
    }
    
    public void setAutorun(bool autorun)
    {
        myAutorun = autorun;
    }
    
    public string getType()
    {
        return myType;
    }

    /// <summary>
    /// Restarts from the first command, but variables already declared stay in myVars, so
    /// re-executed var commands keep their current values.
    /// </summary>
    public void reset()
    {
        myCurrentCommand = 0;
    }

    /// <summary>
    /// Setting the index to Count makes isMarkedToRemove true, so the engine finishes the script on
    /// its next update.
    /// </summary>
    public void endOfScript()
    {
        myCurrentCommand = myExpressions.Count;
    }
    
    /// <summary>
    /// Keeps the first VarExpression registered under a name; a repeated declaration, for example
    /// when a goto loops back over a var command, does not overwrite the stored value.
    /// </summary>
    public void addVar(VarExpression varExpression)
    {
        if (!myVars.ContainsKey(varExpression.getName()))
        {
            myVars.Add(varExpression.getName(), varExpression);
        }
    }
    
    /// <summary>
    /// Resolves a name in three steps: this script's variables, then the parent script's, then a
    /// throwaway VarExpression whose value is the name itself. So an undeclared "5" reads as 5
    /// through getValueAsFloat, while a value written into an undeclared name lands only in that
    /// temporary and is lost.
    /// </summary>
    public VarExpression getVar(string varName)
    {
        VarExpression varExpression;
        myVars.TryGetValue(varName, out varExpression);
        if (varExpression == null)
        {
            // The parent's getVar never returns null because it builds the literal itself, so with
            // a parent set the fallback below is not reached.
            if (myParentScript != null)
            {
                varExpression = myParentScript.getVar(varName);
                if (varExpression != null)
                {
                    return varExpression;
                }
            }
            
            varExpression = new VarExpression();
            varExpression.setValue(varName);
            return varExpression;
        }
        
        return varExpression;
    }
    
    #region ISerializable implementation
    /// <summary>
    /// Omitted keys read back as defaults in unSerialize: no "state" means not autorun, and no
    /// "type" means an empty type.
    /// </summary>
    public void serialize(JsonSerializer serializer)
    {
        serializer.add("name", myName);
        if (myAutorun == true)
        {
            serializer.add("state", "autorun");
        }
        if (!string.IsNullOrEmpty(myType))
        {
            serializer.add("type", myType);
        }
        
        JsonSerializer.Array arr = serializer.addArray("script");
        foreach (IManuscriptExpression expression in myExpressions)
        {
            expression.serialize(arr.addItem());
        }
    }
    
    public void unSerialize(JsonSerializer serializer)
    {
        myName = serializer.getString("name", string.Empty);
        // Any "state" other than "autorun", or none, gives a script that addScript keeps out of
        // the engine's update list.
        myAutorun =  (serializer.getString("state", string.Empty) == "autorun");
        myType = serializer.getString("type", string.Empty);
        JsonSerializer.Array arr = serializer.getArray("script");
        // Items are appended, so commands keep file order; an unregistered "cmd" yields a
        // NOPExpression that does nothing and advances.
        for (int i=0; i<arr.size(); ++i)
        {
            JsonSerializer item = arr.getItem(i);
            IManuscriptExpression expression = createExpression(item);
            expression.unSerialize(item);
            myExpressions.Add(expression);
        }
    }
    #endregion

    /// <summary>
    /// Called by the engine once the script is finished; does nothing when no listener is attached.
    /// </summary>
    public void completed()
    {
        if (myCompletedDelegate != null)
        {
            myCompletedDelegate();
        }
    }

    /// <summary>
    /// Runs at most one command per call, passing this script so the command can read variables and
    /// jump; the index advances only when the command returns true.
    /// </summary>
    public void execute(float deltaTime)
    {
        if (myCurrentCommand < myExpressions.Count)
        {
            int currentCommand = myCurrentCommand;
            // If the command jumped and still returns true, the increment applies to the new
            // index; a jump to endOfScript moves it from Count to Count + 1.
            if (myExpressions[currentCommand].execute(this, deltaTime) == true)
            {
                myCurrentCommand++;
            }
        }
    }
    
    /// <summary>
    /// Uses &gt;= because the index can pass Count by one; an empty script is finished at once.
    /// </summary>
    public bool isMarkedToRemove()
    {
        return myCurrentCommand >= myExpressions.Count;
    }
    
    /// <summary>
    /// Returns a fresh instance from the prototype's create(), so per-command state such as a
    /// delay's remaining time is not shared between uses. A missing or unregistered "cmd" gives a
    /// NOPExpression, and the caller still has to call unSerialize on the result.
    /// </summary>
    public static IManuscriptExpression createExpression(JsonSerializer serializer)
    {
        string command = serializer.getString("cmd", string.Empty);
        IManuscriptExpression expression;
        myClasses.TryGetValue(command, out expression);
        if (expression == null)
        {
            return new NOPExpression();
        }
        
        return expression.create();
    }

    /// <summary>
    /// Returns true only for the reserved label endOfScript, after moving to the end. For any other
    /// label it moves to the first command carrying that label and returns false, so the caller
    /// does not step past it. If no command carries the label, the index stays where it is.
    /// </summary>
    public bool gotoLabel(string label)
    {
        if (label == "endOfScript")
        {
            endOfScript();
            return true;
        }
        _gotoLabel(label);
        return false;
    }

    private void _gotoLabel(string label)
    {
        int i = 0;
        foreach (IManuscriptExpression expression in myExpressions)
        {
            if (label == expression.getLabel())
            {
                myCurrentCommand = i;
                return;
            }
            i++;
        }
    }

    /// <summary>
    /// Prototype registry keyed by command string; this field initializer runs before the static
    /// constructor below fills it.
    /// </summary>
    static Dictionary<string, IManuscriptExpression> myClasses = new Dictionary<string, IManuscriptExpression>();
    /// <summary>
    /// Registers one prototype of each built-in command; a command type not listed here loads as a
    /// NOPExpression.
    /// </summary>
    static Manuscript()
    {
        myClasses.Clear();
        addFactoryClass(new VarExpression());
        addFactoryClass(new ConcatExpression());
        addFactoryClass(new TraceExpression());
        addFactoryClass(new GotoExpression());
        
        addFactoryClass(new expressions.functions.PlaySoundExpression());
        addFactoryClass(new ScriptExpression());
        
        addFactoryClass(new IfExpression());
        addFactoryClass(new ParallelExecution());
        addFactoryClass(new AllCompletedExecution());
        addFactoryClass(new AllCompletedExpression());
        
        addFactoryClass(new AdditionExpression());
        addFactoryClass(new CompareExpression());
        addFactoryClass(new NotEqualsCompareExpression());
        addFactoryClass(new DelayExpression());
        
        addFactoryClass(new expressions.functions.ReadUserProfile());
        addFactoryClass(new expressions.functions.WriteUserProfileBool());
        
        addFactoryClass(new expressions.functions.OpenWindow());
        addFactoryClass(new expressions.functions.WaitForAction());
        addFactoryClass(new expressions.functions.WaitForClick());
        
        addFactoryClass(new expressions.functions.WaitForCalcVar());
        addFactoryClass(new expressions.functions.PauseGameplayExpression());
        addFactoryClass(new expressions.functions.GetCalcVar());
        addFactoryClass(new expressions.functions.SetCalcVar());
        addFactoryClass(new expressions.functions.AddCalcVar());

        addFactoryClass(new expressions.functions.DestroyExpression());
        addFactoryClass(new expressions.functions.FindByNameExpression());
        addFactoryClass(new expressions.functions.FindByTagExpression());

        addFactoryClass(new expressions.functions.SetTextObject());
        addFactoryClass(new expressions.functions.SetTextFunction());
        
        // tutorial commands         
        addFactoryClass(new expressions.functions.ShadingInScreen());
        addFactoryClass(new expressions.functions.ShadingOutScreen());
        
        addFactoryClass(new expressions.functions.OpenFogScreen());
        addFactoryClass(new expressions.functions.CustomFogScreen());
        addFactoryClass(new expressions.functions.TransparentFogScreen());
        addFactoryClass(new expressions.functions.OpaqueFogScreen());
        addFactoryClass(new expressions.functions.CloseFogScreen());
        
        addFactoryClass(new expressions.functions.AddTutorialObject());
        addFactoryClass(new expressions.functions.RemoveTutorialObject());  
        addFactoryClass(new expressions.functions.RemoveAllTutorialObjects());     
        addFactoryClass(new expressions.functions.AddTutorialArrow());  
        addFactoryClass(new expressions.functions.RemoveTutorialArrow());  
        
        addFactoryClass(new expressions.functions.OpenTutorialBalloon());     
        addFactoryClass(new expressions.functions.CloseTutorialBalloon());    

        addFactoryClass(new expressions.functions.SuppressTooltips());    
        
    }
}
}

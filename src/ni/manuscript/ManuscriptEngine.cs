/*
 * Keeps every loaded script in a name lookup and steps autorun scripts from update, one command
 * step per script per call. Scripts without autorun are only stored and reached through getScript,
 * which ScriptExpression uses to run them nested inside another script. Finished scripts are
 * dropped from the update list and the name lookup after their completion listeners run. Global
 * switches can pause all updating or skip scripts of a given type.
 */
using System.Collections.Generic;
using ni.serialization;
using ni.utils;
using UnityEngine;

#pragma warning disable 1591

namespace ni.manuscript
{
public static class ManuscriptEngine
{
    private static List<Manuscript> myScripts = new List<Manuscript>();
    private static Dictionary<string, Manuscript> myScriptsByName = new Dictionary<string, Manuscript>();
    /// <summary>
    /// Non-autorun scripts; update never steps these directly.
    /// </summary>
    private static List<Manuscript> mySubScripts = new List<Manuscript>();
    
    private static bool myExecutionAllowed = true;
    /// <summary>
    /// Types whose scripts update skips entirely, neither stepping nor removing them.
    /// </summary>
    private static HashSet<string> myDisabledScriptTypes = new HashSet<string>();
    
    public static Manuscript getScript(string name)
    {
        Manuscript script;
        myScriptsByName.TryGetValue(name, out script);
        if (script == null)
        {
            Debug.LogWarning("ManuscriptEngine: cannot find manuscript with name = " + name);
        }
        return script;        
    } 

    public static void enableScriptsForType(string type, bool enable)
    {
        if (enable)
        {
            myDisabledScriptTypes.Remove(type);
        }
        else
        {
            myDisabledScriptTypes.Add(type);
        }
    }
    
    /// <summary>
    /// A later script with the same name replaces the earlier one in the lookup, but the earlier
    /// one stays in its list.
    /// </summary>
    public static Manuscript addScript(Manuscript script)
    {
        if (script.isAutorun() == true)
        {
            myScripts.Add(script);
        }
        else
        {
            mySubScripts.Add(script);
        }
        
        if (myScriptsByName.ContainsKey(script.getName()))
        {
            myScriptsByName[script.getName()] = script;   
        }
        else
        {
            myScriptsByName.Add(script.getName(), script);
        }
        
        return script;
    }
    
    public static int getCount()
    {
        return myScripts.Count;
    }
    
    public static void allowExecution(bool isAllowed)
    {
        myExecutionAllowed = isAllowed;
    }
    
    /// <summary>
    /// Clears only the update list; the name lookup and the sub-scripts are kept.
    /// </summary>
    public static void removeAll()
    {
        myScripts.Clear();
    }
    
    public static void update()
    {
        if (myExecutionAllowed == false)
        {
            return;
        }
        
        // Iterates backwards so RemoveAt(i) does not shift scripts still to be visited.
        for (int i=myScripts.Count - 1; i>=0; --i)
        {
            Manuscript script = myScripts[i];
            if (myDisabledScriptTypes.Contains(script.getType()) == true)
            {
                continue;
            }
            
            // A finished script is removed one update after its last command ran, because this
            // check comes before execute.
            if (script.isMarkedToRemove())
            {
                script.completed();
                myScripts.RemoveAt(i);
                myScriptsByName.Remove(script.getName());
            }
            else
            {
                try  
                {  
                    script.execute(Time.deltaTime);
                }  
                catch(System.Exception e) 
                {  
                    Core.errorManager.registerException(e);
                    Debug.LogError(e.Message);  
                    Debug.LogError(e.StackTrace);  
                    Debug.LogError(e.GetType().ToString());  
                } 
            }
        }
    }
    
    /// <summary>
    /// The name is read here for the constructor and read again by unSerialize.
    /// </summary>
    public static Manuscript loadScript(JsonSerializer serializer)
    {
        string name = serializer.getString("name", string.Empty);
        Manuscript script = new Manuscript(name);
        script.unSerialize(serializer);
        addScript(script);
        return script;
    }
}
}

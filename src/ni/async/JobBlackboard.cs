/*
 * A string-keyed value store shared by a job's steps, with a parent link that JobExecutor sets
 * when it starts a job.
 */
namespace ni.@async
{

using System.Collections.Generic;
using System.Diagnostics;
using Debug = UnityEngine.Debug;

public class JobBlackboard
{
    private Dictionary<string, object> myDictionary = new Dictionary<string, object>();
    private JobBlackboard myParentBlackboard;
     
    public JobBlackboard()
    {
    }

    /// <summary>
    /// Throws KeyNotFoundException for a missing key and does not look in the parent.
    /// </summary>
    public object get(string key)
    {
        return myDictionary[key];
    }
    
    public void set(string key, object value)
    {
        myDictionary[key] = value;
    }

    public object getParent()
    {
        return myParentBlackboard;
    }

    public void setParent(JobBlackboard parentBlackboard)
    {
        myParentBlackboard = parentBlackboard;
    }
}
}

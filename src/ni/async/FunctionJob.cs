/*
 * Wraps a delegate with a name, repeat settings and timing fields, and orders jobs by execution
 * time so a sorted scheduler can run the earliest first.
 */
namespace ni.@async
{

using UnityEngine;
using System;
using Debug = UnityEngine.Debug;

public class FunctionJob: IComparable
{
    /// <summary>
    /// Each instance takes the next value of the static counter, giving a unique creation-order id.
    /// </summary>
    public int _id = _lastId++;
    
    private static int _lastId = 0;
    
    private JobDelegate myJob;
    internal string myJobName;
    internal float myRepeatIn;
    internal int myRepeatCount = 0;
    
    internal int myGeneration;
    internal float myStartTime;
    internal float myInTime;
    internal float myExecutionTime;

    public FunctionJob(JobDelegate job, string jobName, float repeatIn = 0, int repeatCount = 0)
    {
        myJob = job;
        myJobName = jobName;
        myRepeatIn = repeatIn;
        myRepeatCount = repeatCount;
    }

    public string name
    {
        get { return myJobName; }
    }

    /// <summary>
    /// Logs which job failed and rethrows, so the caller still receives the exception.
    /// </summary>
    public void execute()
    {
        try
        {
            this.myJob();
        }
        catch (Exception e)
        {
            Debug.LogError("There was exception in FunctionJob: " + this.myJobName);
            throw e;
        }
    }

    /// <summary>
    /// Earlier myExecutionTime sorts first; equal times fall back to _id, e.g. ids 3 and 7 at time
    /// 5.0 put 3 first, so two distinct jobs never compare equal. obj must be a FunctionJob.
    /// </summary>
    public int CompareTo(object obj)
    {
        if (this == obj)
        {
            return 0;
        }
        FunctionJob func = (FunctionJob)obj;
        int number;
        if (this.myExecutionTime < func.myExecutionTime)
        {
            number = -1;
        }
        else
        {
            if (this.myExecutionTime == func.myExecutionTime)
            {
                number = this._id.CompareTo(func._id);
            }
            else
            {
                number = 1;
            }
        }
        return number;
    }
}
}

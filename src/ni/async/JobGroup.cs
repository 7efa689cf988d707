/*
 * Keeps at most one queued FunctionJob per name on either the gameplay or the general processor,
 * so queueing a name cancels the earlier job with that name first.
 */
namespace ni.@async
{

using System.Collections.Generic;

/*
 * Utility class to handle group of jobs
 */
public class JobGroup
{
    private Dictionary<string, FunctionJob> myJobs = new Dictionary<string, FunctionJob>();
    private JobProcessor myJobProcessor;

    public JobGroup(bool isGameplayJobs)
    {
        if (isGameplayJobs)
        {
            this.myJobProcessor = Core.gameplayProcessor;
        }
        else
        {
            this.myJobProcessor = Core.jobProcessor;
        }
    }

    public FunctionJob queueJob(int timeInMilliSeconds, JobDelegate job, string jobName, bool repeatable = false, int repeatCount = 0)
    {
        this.cancelJob(jobName);
        FunctionJob functionJob = this.myJobProcessor.queueJob(timeInMilliSeconds, job, jobName, repeatable, repeatCount);
        this.myJobs[jobName] = functionJob;
        return functionJob;
    }

    /// <summary>
    /// True for names queued through this group and not cancelled; finishing a job does not remove
    /// its name here.
    /// </summary>
    public bool hasJob(string jobName)
    {
        return this.myJobs.ContainsKey(jobName);
    }

    public void cancelJob(string jobName)
    {
        this.myJobs.TryGetValue(jobName, out FunctionJob job);
        if (job != null)
        {
            this.myJobs.Remove(jobName);
            this.myJobProcessor.cancelJob(job);
        }
    }

    public void cancelAllJobs()
    {
        // Keys are copied first because cancelJob removes entries, and changing a dictionary while
        // enumerating it throws.
        var jobs = new List<string>(myJobs.Keys);
        for (int i = 0; i < jobs.Count; i++)
        {
            this.cancelJob(jobs[i]);
        }
    }
}
}

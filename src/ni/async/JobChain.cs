/*
 * A Job is an ordered list of perform and catch steps built by chained calls. complete hands it to
 * a new JobExecutor, which first runs the job's functor with accept and reject callbacks and then
 * asks runStep for one step at a time; each step's callback calls iteration again. Result and
 * error live on the executor, so a nested Job returned by a step is pushed, runs, and passes its
 * last result or unhandled error to the steps of the job that returned it. Deep synchronous chains
 * are broken by queueing the next iteration on Core.jobProcessor.
 */
namespace ni.@async
{

using UnityEngine;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using ni.utils.time;
using Debug = UnityEngine.Debug;

/*
 * Handles asynchronous jobs. Operates in implicit blackboard mode, use value wrappers for values.
 * If error occurres on early stages, job runs fake steps until catch step occurres, where result is processed.
 * When all steps are finished, job returns to normal state.
 * If some step returns Job class, that job will be performed.
 */

class JobStep
{
    private JobCallback myCallback;
    private bool myIsCatcher;
    
    public JobStep(JobCallback callback, bool isCatcher)
    {
        this.myCallback = callback;
        this.myIsCatcher = isCatcher;
    }

    public bool isCatcher()
    {
        return this.myIsCatcher;
    }

    /// <summary>
    /// A catcher's exception is logged and treated as "not recovered"; a perform step's exception
    /// propagates to runStep.
    /// </summary>
    public object run(object value, JobBlackboard blackboard)
    {
        if (this.myIsCatcher)
        {
            try
            {
                return this.myCallback(value, blackboard);
            }
            catch (Exception e)
            {
                Debug.LogError(e);
                return false;
            }
        }
        return this.myCallback(value, blackboard);
    }
}

public class Job
{
    private string myName;
    internal JobFunctor myFunctor;
    private int myCurrentStep;
    internal JobBlackboard myBlackboard = new JobBlackboard();
    private List<JobStep> mySteps = new List<JobStep>();
    private TimeWatcher mySlowStepReporter = new TimeWatcher("SlowStep");

    public Job(JobFunctor functor, string name)
    {
        this.myName = name;
        this.myFunctor = functor;
    }

    public JobBlackboard getBlackboard()
    {
        return this.myBlackboard;
    }

    /// <summary>
    /// Runs at most one perform step per call and reports through exactly one callback; the
    /// executor calls back in to continue.
    /// </summary>
    public void runStep(object result, object error, Callback errorRecovered, Callback errorOccurred, Callback performCompleted, Callback lastStep)
    {
        if (error != null)
        {
            // Error mode: perform steps are skipped and each catcher is offered the error until
            // one returns true. Example: with steps P1, C1, P2, C2, after P1 throws, C1 returning
            // false and P2 being skipped, C2 returning true resumes normal flow after C2.
            int stepsCount = this.mySteps.Count;
            while (this.myCurrentStep < stepsCount)
            {
                JobStep step = this.mySteps[this.myCurrentStep];
                if (step.isCatcher())
                {
                    // A catcher must return a bool.
                    bool recovered = (bool)step.run(error, this.myBlackboard);
                    if (recovered)
                    {
                        this.myCurrentStep++;
                        errorRecovered(null);
                        return;
                    }
                }
                this.myCurrentStep++;
            }
        }
        else
        {
            int stepsCount = this.mySteps.Count;
            while (this.myCurrentStep < stepsCount)
            {
                JobStep step = this.mySteps[this.myCurrentStep];
                if (!step.isCatcher())
                {
                    // The step counter moves before the step runs, so a callback that re-enters
                    // synchronously continues with the next step instead of repeating this one.
                    this.myCurrentStep++;
                    this.mySlowStepReporter.start();
                    try
                    {
                        object stepResult = step.run(result, this.myBlackboard);
                        performCompleted(stepResult);
                    }
                    catch (Exception e)
                    {
                        Debug.LogError(e);
                        errorOccurred(e);
                    }
                    // The measured time includes whatever performCompleted ran synchronously after
                    // the step.
                    if (this.mySlowStepReporter.check() > 0.1)
                    {
                        this.mySlowStepReporter.stopAndLog(this.myName);
                    }
                    return;
                }
                this.myCurrentStep++;
            }
        }
        // Reached when no step remains, in either mode, including when no catcher recovered.
        lastStep(null);
    }

    /// <summary>
    /// Steps run in the order they were added, so a catcher only sees errors from earlier steps.
    /// </summary>
    public Job _catch(JobCallback fail)
    {
        JobStep step = new JobStep(fail, true);
        this.mySteps.Add(step);
        return this;
    }

    public Job perform(JobCallback accept)
    {
        JobStep step = new JobStep(accept, false);
        this.mySteps.Add(step);
        return this;
    }

    /// <summary>
    /// Each call creates its own executor; with the default quota only the depth limit of 100
    /// defers work.
    /// </summary>
    public void complete(JobCallback doneCallback, JobCallback unhandledErrorCallback, float timeQuoteInMilliseconds = float.PositiveInfinity)
    {
        JobExecutor executor = new JobExecutor(doneCallback, unhandledErrorCallback, timeQuoteInMilliseconds);
        executor.execute(this);
    }
}

/// <summary>
/// Drives one Job tree: a stack of active jobs plus result and error shared by all of them.
/// </summary>
internal class JobExecutor
{
    private object myError;
    private object myResult;
    private Job myCurrentJob;
    private JobBlackboard myBlackboard;
    private JobCallback myDoneCallback;
    private JobCallback myUnhandledErrorCallback;
    private int myLockCounter;
    private Stack<Job> myJobStack = new Stack<Job>();
    private bool myRunJobBody = true;
    private TimeWatcher myWatcher = new TimeWatcher("JobTimeWatcher");
    private float myTimeQuoteInMilliseconds = float.PositiveInfinity;

    public JobExecutor(JobCallback doneCallback, JobCallback unhandledErrorCallback, float timeQuoteInMilliseconds = float.PositiveInfinity)
    {
        this.myDoneCallback = doneCallback;
        this.myUnhandledErrorCallback = unhandledErrorCallback;
        this.myTimeQuoteInMilliseconds = timeQuoteInMilliseconds;
    }

    private void setError(object error)
    {
        this.myError = error;
    }

    private void clearError()
    {
        this.myError = null;
    }

    /// <summary>
    /// The result passed to accept becomes the input of the first perform step.
    /// </summary>
    private void acceptJobBody(object result)
    {
        this.myResult = result;
        this.iteration();
    }

    private void rejectJobBody(object error)
    {
        this.setError(error);
        this.iteration();
    }

    private object _accept(object result, JobBlackboard blackboard)
    {
        this.acceptJobBody(result);
        return null;
    }

    private object _reject(object result, JobBlackboard blackboard)
    {
        this.rejectJobBody(result);
        return null;
    }

    /// <summary>
    /// The flag is cleared before the functor runs so that an accept or reject called synchronously
    /// inside it goes on to the steps; an exception from the functor becomes a rejection.
    /// </summary>
    private void executeJobBody()
    {
        try
        {
            this.myRunJobBody = false;
            this.myCurrentJob.myFunctor(this._accept, this._reject);
        }
        catch (Exception e)
        {
            Debug.LogError(e);
            this.rejectJobBody(e);
        }
    }

    private void _errorRecovered(object value = null)
    {
        this.clearError();
        this.iteration();
    }

    private void _errorOccured(object error)
    {
        this.setError(error);
        this.iteration();
    }

    private void _performCompleted(object result)
    {
        // Only an object whose exact type is Job is run as a nested job, body first. Other
        // non-null results replace the shared result; null keeps the previous one.
        if (result != null && result.GetType() == typeof(Job))
        {
            this.pushJob((Job)result);
        }
        else if (result != null)
        {
            this.myResult = result;
        }
        this.iteration();
    }

    /// <summary>
    /// When popJob finds the stack empty the tree is done: an outstanding error goes to the
    /// unhandled-error callback if set, otherwise done receives the last result; with an error and
    /// no such callback nothing is called.
    /// </summary>
    private void _lastStep(object result)
    {
        this.popJob();
        if (this.myCurrentJob != null)
        {
            this.iteration();
        }
        else
        {
            if (this.myError != null && this.myUnhandledErrorCallback != null)
            {
                this.myUnhandledErrorCallback(this.myError, this.myBlackboard);
                return;
            }
            if (this.myError == null && this.myDoneCallback != null)
            {
                this.myDoneCallback(this.myResult, this.myBlackboard);
            }
        }
    }

    private void runJobStep()
    {
        this.myCurrentJob.runStep(this.myResult, this.myError, this._errorRecovered, this._errorOccured, this._performCompleted, this._lastStep);
    }

    /// <summary>
    /// A nested job's blackboard gets the current job's blackboard as parent; setting myRunJobBody
    /// makes the next iteration run the new job's functor.
    /// </summary>
    private void pushJob(Job job)
    {
        if (this.myCurrentJob == null)
        {
            job.getBlackboard().setParent(this.myBlackboard);
        }
        else
        {
            job.getBlackboard().setParent(this.myCurrentJob.getBlackboard());
        }
        this.myJobStack.Push(job);
        this.myCurrentJob = job;
        this.myRunJobBody = true;
    }

    /// <summary>
    /// Sets myCurrentJob to the top of the stack, or null when the stack is empty.
    /// </summary>
    private void popJob()
    {
        if (this.myJobStack.Count > 0)
        {
            this.myCurrentJob = this.myJobStack.Pop();
        }
        else
        {
            this.myCurrentJob = null;
        }
    }

    private void _iteration()
    {
        if (this.myRunJobBody)
        {
            this.executeJobBody();
        }
        else
        {
            this.runJobStep();
        }
    }

    /// <summary>
    /// myLockCounter counts nested synchronous iterations; the watcher restarts only at the
    /// outermost one. Past the time quota or 100 levels, the next step is queued on
    /// Core.jobProcessor instead of called directly, so the call stack unwinds; when that queued
    /// step runs, the counter is back at 0.
    /// </summary>
    private void iteration()
    {
        if (this.myLockCounter == 0)
        {
            this.myWatcher.start();
        }
        this.myLockCounter++;
        float elapsed = this.myWatcher.check();
        if (elapsed > this.myTimeQuoteInMilliseconds || this.myLockCounter > 100)
        {
            Core.jobProcessor.queueJob(0, this._iteration, "JobChainIteration", false, 0);
        }
        else
        {
            this._iteration();
        }
        this.myLockCounter--;
    }

    public void execute(Job job)
    {
        // The root job's blackboard is the one passed to the done and unhandled-error callbacks.
        this.myBlackboard = job.myBlackboard;
        this.pushJob(job);
        this.iteration();
    }
}
}

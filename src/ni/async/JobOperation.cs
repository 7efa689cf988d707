/*
 * A linked-list node pairing a FunctionJob with a flag saying whether it is a cancel.
 */
namespace ni.@async
{

internal class JobOperation
{
    public FunctionJob myJob;
    public bool myIsCancel;
    public JobOperation myNext;

    public JobOperation(FunctionJob job, bool isCancel, JobOperation next)
    {
        this.myJob = job;
        this.myIsCancel = isCancel;
        this.myNext = next;
    }
}
}

/*
 * Delegate type that turns a result and a JobBlackboard into a new object.
 */
namespace ni.async
{
	public delegate object JobCallback(object result, JobBlackboard blackboard);
}

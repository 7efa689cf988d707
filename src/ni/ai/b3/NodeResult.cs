/*
 * Three outcomes a node can report: success, failure, or still running.
 */
namespace ni.ai.b3
{
	public enum NodeResult
	{
		Success = 0,
		Failure = 1,
		Running = 2
	}
}

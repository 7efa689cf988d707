/*
 * Delegate type that is handed two JobCallback values, accept and reject.
 */
namespace ni.async
{
	public delegate void JobFunctor(JobCallback accept, JobCallback reject);
}

/*
 * Schedules named delegate jobs by delay in a red-black tree, and runs per-frame object updates
 * and frame listeners from _tick. queueJob and cancelJob do not touch the tree. They append
 * operations to a linked list that the next _tick applies in order before running due jobs. The
 * tree's minimum node is treated as the next job due. Repeating jobs are re-queued through the
 * same list, so each repeat is inserted on the following tick. The fixed updater is not called
 * from _tick and must be driven separately.
 */
using System;
using System.Collections.Generic;

using ni.exceptions;
using ni.game.based;
using ni.algo.tree;
using ni.time;

namespace ni.async
{
	public class JobProcessor
	{
		private RedBlackTree myJobsQueue = new RedBlackTree();
		/// <summary>
		/// Execution time of the earliest scheduled job, or infinity when none is known. _tick
		/// skips the run loop unless this is earlier than now.
		/// </summary>
		private float myAwaitingTime;
		private const float INFINITE_TIME = float.PositiveInfinity;
		private List<FrameListener> myFrameListeners = new List<FrameListener>();

		/// <summary>
		/// Head and tail of the pending operations list; the tail gives O(1) appends.
		/// </summary>
		private JobOperation myQueueOperations;
		private JobOperation myQueueOperationsTail;

		private List<BaseObject> myObjectsUpdateQueue = new List<BaseObject>();
		/// <summary>
		/// Removals are deferred here and applied on the next update pass, so calls made during an
		/// update do not change the list mid-loop.
		/// </summary>
		private HashSet<BaseObject> myObjectsRemoveFromUpdater = new HashSet<BaseObject>();

		private List<BaseObject> myFixedObjectsUpdateQueue = new List<BaseObject>();
		private HashSet<BaseObject> myFixedObjectsRemoveFromUpdater = new HashSet<BaseObject>();

		private float myLastTimeStamp;
		private bool myIsGameplayTime;

		/// <summary>
		/// Ids cancelled in the current batch. A queue operation for the same job later in that
		/// batch is skipped, so a cancel wins whatever the order.
		/// </summary>
		private HashSet<int> myDeletedJobs = new HashSet<int>();


		public JobProcessor (bool isGameplayTime = false, ExceptionHandler exceptionHandler = null)
		{
			myIsGameplayTime = isGameplayTime;
			// The first frame delta is measured from construction, using the clock chosen by
			// isGameplayTime.
			myLastTimeStamp = TimeManager.getRealtimeSinceStartup(myIsGameplayTime);
			myAwaitingTime = INFINITE_TIME;
			log.i("blue", "core", "JobProcessor is up");

			if(exceptionHandler == null)
				myExceptionHandler = (Exception exc) => {
					UnityEngine.Debug.LogError("Exception = " + exc.Message + "\n");
					UnityEngine.Debug.LogError("stackTrace = " + exc.StackTrace + "\n");
					UnityEngine.Debug.LogError("type = " + exc.GetType().ToString() + "\n");
				};
			else
				myExceptionHandler = exceptionHandler;
		}
		private ExceptionHandler myExceptionHandler;


		public FunctionJob queueJob(int timeInMilliSeconds, JobDelegate job, string jobName, bool repeatable = false, int repeatCount = 0)
		{
			if(jobName == null || jobName.Length == 0)
				throw new ArgumentNullException("Please, specify job name");

			// The delay becomes seconds, e.g. 1500 ms gives 1.5 s. When repeatable, the same
			// interval is also the repeat period; otherwise 0 is passed.
			float timeInSeconds = timeInMilliSeconds / 1000f;
			FunctionJob functionJob = new FunctionJob(job, jobName, repeatable ? timeInSeconds : 0, repeatCount);
			// The job is not in the tree yet. jobsCount excludes it until the next _tick inserts
			// it.
			return _queueFunctionJob(timeInSeconds, functionJob);
		}

		public void cancelJob(FunctionJob functionJob)
		{
			if(functionJob == null)
				return;

			// Cancellation is deferred like queuing and applied in order at the next _tick.
			_queueOperation(functionJob, true);
		}

		public void setExceptionHandler(ExceptionHandler exceptionHandler)
		{
			if(exceptionHandler != null)
				myExceptionHandler = exceptionHandler;
		}

		public void cancelAllJobs()
		{
			// Pending operations and scheduled jobs are dropped at once, with no deferral.
			myQueueOperations = null;
			myQueueOperationsTail = null;
			myJobsQueue.Clear();
			myAwaitingTime = INFINITE_TIME;
		}

		public int jobsCount()
		{
			return myJobsQueue.Count;
		}

		public void addFramesListener(FrameListener frameListener)
		{
			myFrameListeners.Add(frameListener);
		}

		public void removeFramesListener(FrameListener frameListener)
		{
			myFrameListeners.Remove(frameListener);
		}

		public List<FunctionJob> __getJobsAsList__for_diagnostic_only()
		{
			List<FunctionJob> result = new List<FunctionJob>();
			RBNode node = myJobsQueue.GetMinimumNode();
			while(node != null)
			{
				result.Add((FunctionJob)node.Key);
				node = myJobsQueue.GetNext(node);
			}
			return result;
		}
		//*********************************************************
		//*
		//* Objects updater
		//*
		//*********************************************************
		public int getObjectsInUpdaterCount()
		{
			return myObjectsUpdateQueue.Count;
		}

		public int getObjectsInFixedUpdaterCount()
		{
			return myFixedObjectsUpdateQueue.Count;
		}

		public void addObjectToUpdater(BaseObject obj)
		{
			if(myObjectsUpdateQueue.Contains(obj))
				throw new IllegalArgumentException("Object already in updater");

			myObjectsUpdateQueue.Add(obj);
		}

		/// <summary>
		/// Until the next pass the object stays in the list, so adding it again before then throws.
		/// </summary>
		public void removeObjectToUpdater(BaseObject obj)
		{
			myObjectsRemoveFromUpdater.Add(obj);
		}

		private void _processObjectsUpdater()
		{
			// Iterating backwards lets RemoveAt(i) leave unvisited entries in place. Objects added
			// during the pass are not visited until the next one.
			for(int i = myObjectsUpdateQueue.Count - 1; i >= 0; i--)
			{
				BaseObject obj = myObjectsUpdateQueue[i];
				// Objects whose isAlive() is false are also dropped; the fixed updater does not
				// check this.
				if(myObjectsRemoveFromUpdater.Contains(obj) || !obj.isAlive())
				{
					myObjectsUpdateQueue.RemoveAt(i);
					continue;
				}
				try
				{
					obj._update();
				}
				catch(Exception exc)
				{
					// An object that throws is removed for good, then logged and passed to the
					// handler.
					myObjectsUpdateQueue.RemoveAt(i);
					log.e("red", "debug", "Error: " + exc.Message + "\n Stack Trace:" + exc.StackTrace + "\n Type:" + exc.GetType().ToString());
					myExceptionHandler(exc);
				}
			}

			myObjectsRemoveFromUpdater.Clear();
		}
		//*********************************************************
		//*
		//* Fixed objects updater
		//*
		//*********************************************************
		public void addObjectToFixedUpdater(BaseObject obj)
		{
			if(myFixedObjectsUpdateQueue.Contains(obj))
				throw new IllegalArgumentException("Object already in updater");

			myFixedObjectsUpdateQueue.Add(obj);
		}

		public void removeObjectToFixedUpdater(BaseObject obj)
		{
			myFixedObjectsRemoveFromUpdater.Add(obj);
		}

		public void _processObjectsFixedUpdater()
		{
			for(int i = myFixedObjectsUpdateQueue.Count - 1; i >= 0; i--)
			{
				BaseObject obj = myFixedObjectsUpdateQueue[i];
				if(myFixedObjectsRemoveFromUpdater.Contains(obj))
				{
					myFixedObjectsUpdateQueue.RemoveAt(i);
					continue;
				}
				try
				{
					obj._fixedUpdate();
				}
				catch(Exception exc)
				{
					myFixedObjectsUpdateQueue.RemoveAt(i);
					log.e("red", "debug", "Error: " + exc.Message + "\n Stack Trace:" + exc.StackTrace + "\n Type:" + exc.GetType().ToString());
					myExceptionHandler(exc);
				}
			}

			myFixedObjectsRemoveFromUpdater.Clear();
		}

		private FunctionJob _queueFunctionJob(float timeInSeconds, FunctionJob functionJob)
		{
			functionJob.myGeneration ++;
			// Only the relative delay is stored here; _tick turns it into an absolute time.
			functionJob.myInTime = timeInSeconds;
			_queueOperation(functionJob, false);
			return functionJob;
		}

		private void _queueOperation(FunctionJob functionJob, bool isCancel)
		{
			if(myQueueOperations == null)
			{
				myQueueOperations = new JobOperation(null, false, null);
				myQueueOperationsTail = myQueueOperations;
			}
			else
			{
				JobOperation jo = new JobOperation(null, false, null);
				myQueueOperationsTail.myNext = jo;
				myQueueOperationsTail = jo;
			}

			myQueueOperationsTail.myJob = functionJob;
			myQueueOperationsTail.myIsCancel = isCancel;
		}

		/// <summary>
		/// Order per call: object updates, then pending operations, then due jobs, then frame
		/// listeners.
		/// </summary>
		public void _tick()
		{
			_processObjectsUpdater();

			float currentTimeStamp = TimeManager.getRealtimeSinceStartup(myIsGameplayTime);

			bool newActionsQueued = false;
			RedBlackTree jobs = myJobsQueue;

			if(myQueueOperations != null)
			{
				//for queued cancelations to remove cancelation job before execuion
				myDeletedJobs.Clear();

				//process queued queued postings/cancelations
				for(JobOperation operation = myQueueOperations; operation != null; operation = operation.myNext)
				{
					FunctionJob functionJob = operation.myJob;

					if(operation.myIsCancel)
					{
						//do cancelation
						jobs.RB_Delete(functionJob);
						myDeletedJobs.Add(functionJob._id);
					}
					else
					{	//do queuing
						if(!myDeletedJobs.Contains(functionJob._id))
						{	//primary job not cancelled
							// The delay counts from this tick, not from the queueJob call. For
							// example, queueJob(500) followed by a tick at 10.2 gives an execution
							// time of 10.7.
							functionJob.myStartTime = currentTimeStamp;
							functionJob.myExecutionTime = currentTimeStamp + functionJob.myInTime;
							jobs.RB_Insert(functionJob);
						}
					}
				}

				// Operations queued while jobs run below start a fresh list, because
				// _queueOperation creates a new head when this is null.
				myQueueOperations = null;
				newActionsQueued = true;
			}

			RBNode currentNode = null;

			//check next action time
			if(newActionsQueued)
			{
				if(jobs.Count == 0)
				{
					myAwaitingTime = INFINITE_TIME;
				}
				else
				{
					currentNode = jobs.GetMinimumNode();
					myAwaitingTime = ((FunctionJob)currentNode.Key).myExecutionTime;
				}
			}

			int count = 0;
			//process activities
			if(myAwaitingTime < currentTimeStamp)
			{	
				// The value stays infinite if the tree empties; otherwise the loop sets it from
				// the first job not yet due.
				myAwaitingTime = INFINITE_TIME;
				//delete min element from queue and run action
				currentNode = jobs.GetMinimumNode();

				while(currentNode != null)
				{
					FunctionJob job = (FunctionJob)currentNode.Key;

					if(job.myExecutionTime <= currentTimeStamp)
					{
						count++;
						jobs.RB_Delete(currentNode);
						if(job.myRepeatIn != 0)
						{	
							// A myRepeatCount of 0 repeats forever. Otherwise it counts total
							// runs: 3 becomes 2 and re-queues, then 1 and re-queues, then 0 and
							// stops, for three runs.
							if(job.myRepeatCount == 0)
							{
								_queueFunctionJob(job.myRepeatIn, job);
							}
							else
							{
								job.myRepeatCount--;
								if(job.myRepeatCount > 0)
								{
									_queueFunctionJob(job.myRepeatIn, job);
								}
							}
						}
						
						try
						{
							job.execute();
						}
						catch(Exception e)
						{
							// A failing job does not stop the loop; later due jobs still run.
							myExceptionHandler(e);
						}
					}
					else
					{
						myAwaitingTime = job.myExecutionTime;
						currentNode = null;
						break;
					}
					currentNode = jobs.GetMinimumNode();
				}


				//get next awaiting time
				if(currentNode != null)
				{
					myAwaitingTime = ((FunctionJob)currentNode.Key).myExecutionTime;
				}
			}

			// Seconds since the previous tick, or since construction on the first tick.
			float delta = currentTimeStamp - myLastTimeStamp;

			for(int i = 0; i < myFrameListeners.Count; i ++)
				myFrameListeners[i](delta);

			myLastTimeStamp = currentTimeStamp;
		}
	}
	//END OF CLASS
}
//END OF NAMESPACE

using game;
using ni.events;
using events;
using System.Collections.Generic;

namespace game
{
	/// <summary>
	/// Обменный пункт на трудоёмком поприще строительства пирамид.
	/// </summary>
	public class LaborExchange
	{
		/// <summary>
		/// Делегат для поиска подходящего рабочего.
		/// </summary>
		/// <returns> Количество доступных рабочих. </returns>
		public delegate int GetAvailablePersonsDelegate(int necessaryCount);
		/// <summary>
		/// Делегат для назначения задания рабочему.
		/// </summary>
		public delegate void WakeupPersonDelegate();

		/// <summary>
		/// A queue of jobs.
		/// </summary>
		private Queue<WorkersJobEvent> myWorkerJobQueue = new Queue<WorkersJobEvent>();
		/// <summary>
		/// Делегат для поиска подходящего работника с определённой ранее работой.
		/// </summary>
		private GetAvailablePersonsDelegate myGetAvailablePersons;
		/// <summary>
		/// The person wakeup callback.
		/// </summary>
		public WakeupPersonDelegate myWakeupPersonDelegate;

		public LaborExchange()
		{
		}

		public void setup(WakeupPersonDelegate wakeupPersonDelegate, GetAvailablePersonsDelegate getAvailablePersons)
		{
			myWakeupPersonDelegate = wakeupPersonDelegate;
			myGetAvailablePersons = getAvailablePersons;
		}

		/// <summary>
		/// Задание рабочему.
		/// </summary>
		/// <param name="job"> Работа. </param>
		public void addJob(WorkersJobEvent job)
		{
			myWorkerJobQueue.Enqueue(job);
		}

		/// <summary>
		/// Завершение работы рабочим.
		/// </summary>
		public void removeJob()
		{
			// Throws InvalidOperationException when the queue is empty, and so does getJob.
			myWorkerJobQueue.Dequeue();
		}

		/// <summary>
		/// Peek next job.
		/// </summary>
		/// <returns>The job.</returns>
		public WorkersJobEvent getJob()
		{
			return myWorkerJobQueue.Peek();
		}

		/// <summary>
		/// Очистка всех заданий очереди.
		/// </summary>
		public void clearAllJobs()
		{
			myWorkerJobQueue.Clear();
		}

		/// <summary>
		/// Количество заданий в очереди.
		/// </summary>
		/// <returns>Количество, 0 по умолчанию.</returns>
		public int jobsCount()
		{
			return myWorkerJobQueue.Count;
		}

		/// <summary>
		/// Only the job at the head of the queue is served. Each call wakes as many workers as the
		/// delegate reports free for that job's WORKERS_COUNT, and the job stays queued.
		/// </summary>
		public void tick()
		{
			// Проверка делегита.
			if (myGetAvailablePersons == null || myWakeupPersonDelegate == null)
			{
				return;
			}

			// Если есть задания и нужно вызвать всех и кого-то пробудить для работ.
			if (jobsCount() > 0)
			{
				// Если есть задания, то нужно работать.
				// Берём первое задание и собираем сколько людей свободно и просим их работать.
				WorkersJobEvent needJob = getJob();

				int availablePersons = myGetAvailablePersons(needJob.WORKERS_COUNT);
				
				for (int i = 0; i < availablePersons; ++i)
				{
					myWakeupPersonDelegate();
				}
			}
		}
	}
}

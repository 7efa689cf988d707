using UnityEngine;

namespace ni.utils.time
{
	/// <summary>
	/// Measures real time from start(), in milliseconds.
	/// </summary>
	public class TimeWatcher
	{
		private string myName;
		private float myStartTime;

		public TimeWatcher(string name)
		{
			myName = name;
		}

		public void start()
		{
			myStartTime = Time.realtimeSinceStartup;
		}

		/// <summary>
		/// Milliseconds since start().
		/// </summary>
		public float check()
		{
			return (Time.realtimeSinceStartup - myStartTime) * 1000f;
		}

		public void stopAndLog(string message)
		{
			float elapsed = check();
			start();
			ni.log.w("yellow", "time", myName + ": " + message + " took " + elapsed + " ms");
		}
	}
}

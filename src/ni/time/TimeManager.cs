/*
 * Static clocks advanced by _system_setTime, each call passing the current real-time reading. Two
 * clocks are kept: the real clock always advances, and the gameplay clock skips the time that
 * passes while paused. Per-frame deltas follow the same rule: deltaTime is the raw step, and
 * deltaTimeForGameplay is 0 while paused.
 */
using UnityEngine;

namespace ni.time
{
    public class TimeManager
	{
		// DeltaTime on each frame

		private static float myDeltaTime = 0;

		/// <summary>
		/// Last reading passed to _system_setTime or _system_resetTime; the next delta is measured
		/// from it.
		/// </summary>
		private static float myRealtimeSinceStartup;
		/// <summary>
		/// Total of the deltas seen while not paused.
		/// </summary>
		private static float myRealtimeSinceStartupForGameplay;

		// true при паузе гемплея
		private static bool myPaused;

		public TimeManager()
		{
		}

		/// <summary>
		/// Moves the baseline without producing a delta, so the next setTime measures only from
		/// this reading.
		/// </summary>
		public static void _system_resetTime(float realtimeSinceStartup)
		{
			myRealtimeSinceStartup = realtimeSinceStartup;
		}

		/// <summary>
		/// With a baseline of 10.0 and a reading of 10.016, delta is 0.016 and the baseline becomes
		/// 10.016. The gameplay clock grows by 0.016 only when not paused.
		/// </summary>
		public static void _system_setTime(float realtimeSinceStartup)
		{
			myDeltaTime = realtimeSinceStartup - myRealtimeSinceStartup;
			myRealtimeSinceStartup += myDeltaTime;
			if (!myPaused)
			{
				myRealtimeSinceStartupForGameplay += myDeltaTime;
			}
		}

		public static float deltaTime
		{
			get
			{
				return myDeltaTime;
			}
		}

		/// <summary>
		/// While paused this returns 0 even though deltaTime keeps its real value.
		/// </summary>
		public static float deltaTimeForGameplay
		{
			get
			{
				return myPaused ? 0 : myDeltaTime;
			}
		}

		public static float realtimeSinceStartup
		{
			get 
			{
				return myRealtimeSinceStartup; 
			}
		}

		public static float realtimeSinceStartupForGameplay
		{
			get 
			{
				return myRealtimeSinceStartupForGameplay;
			}
		}

		/// <summary>
		/// Takes effect on the next _system_setTime call, which decides whether the gameplay clock
		/// advances.
		/// </summary>
		public static void setPause(bool isPaused)
		{
			myPaused = isPaused;
		}

		public static bool isPaused
		{
			get { return myPaused; }
		}

		/// <summary>
		/// Lets callers pick a clock with a flag: true gives the pause-aware value.
		/// </summary>
		public static float getDeltaTime(bool isGameplay)
		{
			return isGameplay ? deltaTimeForGameplay : deltaTime;
		}

		public static float getRealtimeSinceStartup(bool isGameplay)
		{
			return isGameplay ? realtimeSinceStartupForGameplay : realtimeSinceStartup;
		}
	}
}

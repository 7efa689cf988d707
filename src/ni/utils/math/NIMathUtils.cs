using System;

namespace ni.utils.math
{
	public static class NIMathUtils
	{
		private static Random myRandom = new Random();

		/// <summary>
		/// A random int from 0 to int.MaxValue - 1, never negative, so callers can take it modulo a
		/// count.
		/// </summary>
		public static int rndInt()
		{
			return myRandom.Next();
		}

		public static float round2digits(float v)
		{
			return (float)Math.Round(v * 100f) / 100f;
		}

		public static float round3digits(float v)
		{
			return (float)Math.Round(v * 1000f) / 1000f;
		}

		/// <summary>
		/// Drops the digits after the second decimal, toward zero: 1.239 gives 1.23, -1.239 gives -1.23.
		/// </summary>
		public static float truncate2digits(float v)
		{
			return (float)Math.Truncate(v * 100f) / 100f;
		}
	}
}

// Stand-in for the Unity engine: frame time, only the members the game calls. The player advances it by a
// fixed step each frame (EngineLoop), so every run sees the same times.
namespace UnityEngine {
	public static class Time {
		internal static float step = 1f / 60f;
		internal static int frameCount;
		private static double myTime;
		private static float myDeltaTime;

		internal static float time {
			get { return (float)myTime; }
		}

		public static float deltaTime {
			get { return myDeltaTime; }
		}

		public static float realtimeSinceStartup {
			get { return (float)myTime; }
		}

		internal static void advance() {
			frameCount++;
			myDeltaTime = step;
			myTime += step;
		}
	}
}

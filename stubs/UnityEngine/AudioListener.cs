// Stand-in for the Unity engine: the listener, only the members the game calls. It keeps how long the
// sound has been paused so that sources stop their clocks meanwhile.
namespace UnityEngine {
	public sealed class AudioListener : Behaviour {
		private static bool ourPause;
		private static float ourPausedSince;
		private static float ourPausedTotal;

		public static bool pause {
			get { return ourPause; }
			set {
				if (value == ourPause) {
					return;
				}
				if (value) {
					ourPausedSince = Time.realtimeSinceStartup;
				} else {
					ourPausedTotal += Time.realtimeSinceStartup - ourPausedSince;
				}
				ourPause = value;
			}
		}

		// Real seconds spent paused since the start.
		internal static float pausedTime {
			get {
				return ourPause ? ourPausedTotal + Time.realtimeSinceStartup - ourPausedSince : ourPausedTotal;
			}
		}
	}
}

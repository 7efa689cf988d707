// Stand-in for the Unity engine: the kinds of log message, only the members the game calls.
namespace UnityEngine {
	public enum LogType {
		Error = 0,
		Warning = 2,
		Log = 3,
		Exception = 4
	}
}

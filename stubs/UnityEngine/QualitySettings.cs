// Stand-in for the Unity engine: the quality settings, only the members the game calls. They are held and
// change nothing.
namespace UnityEngine {
	public sealed class QualitySettings : Object {
		private static int myQualityLevel;

		public static int vSyncCount { get; set; }

		public static void SetQualityLevel(int index, bool applyExpensiveChanges) {
			myQualityLevel = index;
		}
	}
}

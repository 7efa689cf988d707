// Stand-in for the Unity engine: editor drawing aids, only the members the game calls. Nothing is drawn here.
namespace UnityEngine {
	public sealed class Gizmos {
		public static Color color { get; set; } = Color.white;

		public static void DrawLine(Vector3 from, Vector3 to) {
		}

		public static void DrawCube(Vector3 center, Vector3 size) {
		}
	}
}

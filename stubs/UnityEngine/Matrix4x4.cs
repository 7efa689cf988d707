// Stand-in for the Unity engine: the 4x4 matrix (camera projection), only the members the game calls.
namespace UnityEngine {
	public struct Matrix4x4 {
		public float m00;
		public float m11;
		public float m22;
		public float m03, m13, m23, m33;
	}
}

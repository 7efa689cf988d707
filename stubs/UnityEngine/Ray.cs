// Stand-in for the Unity engine: a ray (origin and unit direction), only the members the game calls.

namespace UnityEngine {
	public struct Ray {
		private Vector3 myOrigin;
		private Vector3 myDirection;

		public Ray(Vector3 origin, Vector3 direction) {
			myOrigin = origin;
			float length = direction.magnitude;
			myDirection = length > 0f ? direction / length : direction;
		}

		public Vector3 origin {
			get { return myOrigin; }
		}

		public Vector3 direction {
			get { return myDirection; }
		}
	}
}

// Stand-in for the Unity engine: a body moved by its velocity, only the members the game calls. Each physics
// step (after FixedUpdate) moves it by velocity times the step, with gravity when useGravity is on.
using System.Collections.Generic;

namespace UnityEngine {
	public class Rigidbody : Component {
		private static List<Rigidbody> myAll = new List<Rigidbody>();

		public Vector3 velocity { get; set; }

		public bool useGravity { get; set; } = true;

		internal override void onAdded() {
			myAll.Add(this);
		}

		internal override void onRemoved() {
			myAll.Remove(this);
		}

		// Called by EngineLoop.
		internal static void simulate(float step) {
			foreach (Rigidbody body in myAll.ToArray()) {
				if (!body.myGameObject.activeInHierarchy) {
					continue;
				}
				if (body.useGravity) {
					body.velocity += new Vector3(0f, -9.81f * step, 0f);
				}
				Transform t = body.myGameObject.transform;
				t.position = t.position + body.velocity * step;
			}
		}
	}
}

// Stand-in for the Unity engine: position, rotation and scale in the parent/child hierarchy, only the
// members the game calls (plus TransformPoint/InverseTransformPoint, which the engine's bounds and raycasts use).
using System.Collections.Generic;

namespace UnityEngine {
	public class Transform : Component {
		internal Transform myParent;
		internal List<Transform> myChildren = new List<Transform>();
		private Vector3 myLocalPosition = Vector3.zero;
		private Quaternion myLocalRotation = Quaternion.identity;
		private Vector3 myLocalScale = Vector3.one;

		public Vector3 localPosition {
			get { return myLocalPosition; }
			set { myLocalPosition = value; }
		}

		public Quaternion localRotation {
			get { return myLocalRotation; }
			set { myLocalRotation = value; }
		}

		public Vector3 localScale {
			get { return myLocalScale; }
			set { myLocalScale = value; }
		}

		public Vector3 position {
			get { return myParent == null ? myLocalPosition : myParent.TransformPoint(myLocalPosition); }
			set { myLocalPosition = myParent == null ? value : myParent.InverseTransformPoint(value); }
		}

		public Quaternion rotation {
			get { return myParent == null ? myLocalRotation : myParent.rotation * myLocalRotation; }
			set { myLocalRotation = myParent == null ? value : Quaternion.Inverse(myParent.rotation) * value; }
		}

		public Vector3 eulerAngles {
			get { return rotation.eulerAngles; }
			set { rotation = Quaternion.Euler(value.x, value.y, value.z); }
		}

		public Vector3 right {
			get { return rotation * new Vector3(1f, 0f, 0f); }
		}

		// The product of the scales up the hierarchy (rotations are not taken into account).
		internal Vector3 lossyScale {
			get { return myParent == null ? myLocalScale : Vector3.Scale(myParent.lossyScale, myLocalScale); }
		}

		public Vector3 TransformPoint(Vector3 point) {
			Vector3 p = myLocalPosition + myLocalRotation * Vector3.Scale(myLocalScale, point);
			return myParent == null ? p : myParent.TransformPoint(p);
		}

		// An axis scaled to zero gives zero on that axis.
		public Vector3 InverseTransformPoint(Vector3 point) {
			Vector3 p = myParent == null ? point : myParent.InverseTransformPoint(point);
			p = Quaternion.Inverse(myLocalRotation) * (p - myLocalPosition);
			return new Vector3(divide(p.x, myLocalScale.x), divide(p.y, myLocalScale.y), divide(p.z, myLocalScale.z));
		}

		private static float divide(float a, float b) {
			return b == 0f ? 0f : a / b;
		}

		public Transform parent {
			get { return myParent; }
			set { SetParent(value, true); }
		}

		public void SetParent(Transform parent) {
			SetParent(parent, true);
		}

		// With worldPositionStays the world position, rotation and scale are kept. A parent scaled to zero
		// on an axis leaves the child's scale on that axis as it was.
		public void SetParent(Transform parent, bool worldPositionStays) {
			if ((object)parent == myParent) {
				return;
			}
			Vector3 worldPosition = position;
			Quaternion worldRotation = rotation;
			Vector3 worldScale = lossyScale;
			GameObject.changeHierarchy(myGameObject, delegate {
				if (myParent != null) {
					myParent.myChildren.Remove(this);
				}
				myParent = parent;
				if (parent != null) {
					parent.myChildren.Add(this);
				}
				if (worldPositionStays) {
					position = worldPosition;
					rotation = worldRotation;
					if (parent == null) {
						myLocalScale = worldScale;
					} else {
						Vector3 s = parent.lossyScale;
						myLocalScale = new Vector3(s.x == 0f ? myLocalScale.x : worldScale.x / s.x, s.y == 0f ? myLocalScale.y : worldScale.y / s.y, s.z == 0f ? myLocalScale.z : worldScale.z / s.z);
					}
				}
			});
		}

		public int childCount {
			get { return myChildren.Count; }
		}

		public Transform GetChild(int index) {
			return myChildren[index];
		}

		// The local values only, not the place in the hierarchy.
		internal virtual void copyFrom(Transform other) {
			myLocalPosition = other.myLocalPosition;
			myLocalRotation = other.myLocalRotation;
			myLocalScale = other.myLocalScale;
		}

		internal override void destroyNow() {
			Debug.LogError("Can't destroy Transform component of '" + name + "'. If you want to destroy the game object, please call 'Destroy' on the game object instead.");
		}
	}
}

// Stand-in for the Unity engine: the camera, only the members the game calls (plus WorldToScreenPoint, which
// the player uses to click an object). Nothing is drawn; the screen/world conversions follow the orthographic
// projection (orthographicSize is half the visible height), or the projection matrix the game set.
using System.Collections.Generic;

namespace UnityEngine {
	public class Camera : Behaviour {
		private static List<Camera> myAll = new List<Camera>();

		private bool myHasCustomProjection;
		private Matrix4x4 myCustomProjection;

		public int cullingMask { get; set; } = -1;

		public float nearClipPlane { get; set; } = 0.3f;

		public float farClipPlane { get; set; } = 1000f;

		public bool orthographic { get; set; }

		public float orthographicSize { get; set; } = 5f;

		public RenderTexture targetTexture { get; set; }

		// The enabled camera of an active object tagged MainCamera, or else the first enabled one.
		public static Camera main {
			get {
				Camera first = null;
				foreach (Camera camera in myAll) {
					if (!camera.enabled || !camera.myGameObject.activeInHierarchy) {
						continue;
					}
					if (camera.myGameObject.tag == "MainCamera") {
						return camera;
					}
					if (first == null) {
						first = camera;
					}
				}
				return first;
			}
		}

		private int pixelWidth {
			get { return targetTexture != null ? targetTexture.width : Screen.width; }
		}

		private int pixelHeight {
			get { return targetTexture != null ? targetTexture.height : Screen.height; }
		}

		public Matrix4x4 projectionMatrix {
			get {
				if (myHasCustomProjection) {
					return myCustomProjection;
				}
				float aspect = (float)pixelWidth / pixelHeight;
				Matrix4x4 m = new Matrix4x4();
				m.m00 = 1f / (orthographicSize * aspect);
				m.m11 = 1f / orthographicSize;
				m.m22 = -2f / (farClipPlane - nearClipPlane);
				m.m23 = -(farClipPlane + nearClipPlane) / (farClipPlane - nearClipPlane);
				m.m33 = 1f;
				return m;
			}
			set {
				myCustomProjection = value;
				myHasCustomProjection = true;
			}
		}

		public void ResetProjectionMatrix() {
			myHasCustomProjection = false;
		}

		// position.z is the distance in front of the camera.
		public Vector3 ScreenToWorldPoint(Vector3 position) {
			Matrix4x4 m = projectionMatrix;
			float x = (2f * position.x / pixelWidth - 1f - m.m03) / m.m00;
			float y = (2f * position.y / pixelHeight - 1f - m.m13) / m.m11;
			Transform t = transform;
			return t.position + t.rotation * new Vector3(x, y, position.z);
		}

		public Vector3 WorldToScreenPoint(Vector3 position) {
			Matrix4x4 m = projectionMatrix;
			Transform t = transform;
			Vector3 local = Quaternion.Inverse(t.rotation) * (position - t.position);
			float x = (local.x * m.m00 + m.m03 + 1f) * 0.5f * pixelWidth;
			float y = (local.y * m.m11 + m.m13 + 1f) * 0.5f * pixelHeight;
			return new Vector3(x, y, local.z);
		}

		// From the near plane, straight ahead.
		public Ray ScreenPointToRay(Vector3 pos) {
			return new Ray(ScreenToWorldPoint(new Vector3(pos.x, pos.y, nearClipPlane)), transform.rotation * new Vector3(0f, 0f, 1f));
		}

		internal override void onAdded() {
			myAll.Add(this);
		}

		internal override void onRemoved() {
			myAll.Remove(this);
		}
	}
}

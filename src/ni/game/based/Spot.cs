/*
 * Defines a clickable, draggable circular marker whose look is chosen by sampling one of five
 * points on a shared texture. It also defines SpotData, a small position and type pair. The calls
 * must come in order: onCreated builds the material and UV table, setup builds the mesh and can
 * add the collider and hover registration, and setType needs both the table and the mesh.
 */
using UnityEngine;
using ni.utils.mesh;
using ni.algo.data;
using ni.resources;
using ni.@async;
using ni.ui;
using ni.serialization;
using ni.utils.color;

namespace ni.game.based {
	public class SpotData {

		public Vector2 pos;
		public int type;

		public SpotData(Vector2 pos, int type) {
			this.pos = pos;
			this.type = type;
		}
	}

	public class Spot : BaseObject {

		private Mesh myMesh;

		private const int TYPES_COUNT = 5;

		private Vector2[] uvPoints;

		private MeshCollider myCollider;

		public int myType;

		public ni.@async.VoidDelegate myClickDelegate;

		private bool myDrag;
		private Vector3 mouseShift;


		private bool myWasDown;

		public Spot() : base () {
		}

		protected override void onCreated() {
			// Type i samples the texture at u = i/TYPES_COUNT + 0.02, v = 0.5; for example, type 2
			// uses u = 0.42. Every valid index stays below u of 1.
			float stepUV = 1f / TYPES_COUNT;
			uvPoints = new Vector2[TYPES_COUNT];
			for (int i = 0; i < uvPoints.Length; i++) {
				float val = (stepUV * i);
				uvPoints[i] = new Vector2(val + 0.02f, 0.5f);
			}
			Renderer mr = this.addComponent<MeshRenderer>();
			mr.sharedMaterial = new Material(Shader.Find("Unlit/Transparent"));
			Resource<Texture> res = Core.resourceManager.getResource<Texture>("Textures/temp/spots");
			mr.sharedMaterial.mainTexture = res.resObject;

		}

		public void setup(float radius, bool createAndRegisterCollider = true) {
			myMesh = MeshUtils.createCircleMesh(12, radius);
			MeshFilter mf = this.addComponent<MeshFilter>();
			mf.mesh = myMesh;
			if (createAndRegisterCollider) {
				myCollider = this.addComponent<MeshCollider>();
				registerForUpdates();
				registerHoverCollider(myCollider);
			}
		}

		public void setType(int index) {
			myType = index;
			// Every vertex gets the same UV point, so the whole circle shows one flat sample; the
			// index must be 0 to 4.
			int vcount = myMesh.vertices.Length;
			Vector2[] uvs = new Vector2[vcount];
			for (int i = 0; i < vcount; i++) {
				uvs[i] = uvPoints[index];
			}
			myMesh.uv = uvs;
		}

		protected override void onStopDrag() {
			myDrag = false;
		}

		protected override void onDrag(Vector3 delta, Vector3 mouse) {
			// Any drag cancels a pending click, so releasing after a drag does not fire
			// myClickDelegate.
			myWasDown = false;
			Vector3 v3 = Camera.main.ScreenToWorldPoint(mouse);
			// The first drag event only records the offset between object and cursor, so the spot
			// does not jump; later events keep that offset and force z to 0.
			if (!myDrag) {
				myDrag = true;
				mouseShift = transform.position - v3;
			} else {
				transform.position = new Vector3(v3.x + mouseShift.x, v3.y + mouseShift.y, 0);
			}
		}

		protected override void onMouseDown() {
			// A press counts only when this spot's collider is the top hit.
			if (Core.windowManager.getTopCollision().collider != myCollider) return;
			myWasDown = true;
		}

		protected override void onMouseUp() {
			// The flag is cleared before the hit check, so a release over another object still
			// cancels the click.
			bool wasDown = myWasDown;
			myWasDown = false;
			if (Core.windowManager.getTopCollision().collider != myCollider) return;
			if (wasDown && myClickDelegate != null) {
				myClickDelegate();
			}
		}

	}
}

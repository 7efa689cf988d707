/*
 * Shows what an orthographic camera renders into a texture on a quad, so content on one layer can
 * be drawn as a flat picture. onCreated only makes sure a renderer and a filter exist. _onCreated
 * does the full build of mesh, camera, render texture and material. It runs again from
 * onApplyModifications and at the end of unSerialize, once the loaded sizes are in place.
 * serialize and unSerialize share the same keys, plus transform and feature data.
 */
using ni.editors;
using ni.utils;
using ni.ui;
using UnityEngine;
using ni.utils.camera;

namespace ni.game.based {
	[ExecuteInEditMode]
	public class OffscreenCameraTexture : DisplayObject {

		public OffscreenCameraDataHolder offscreenCameraApplier;
		

		private const float sizeX = 9.6f;
		
		private const float sizeY = 5.4f;
		
		private Camera myCamera;
		
		public string layerName = "Offscreen";
		
		/// <summary>
		/// Half extents of the quad in world units, read by _onCreated each time it builds the
		/// mesh.
		/// </summary>
		public float mySizeX = 9.6f;

		public float mySizeY = 5.4f;

		/// <summary>
		/// Texture pixels per world unit of half extent: the defaults give (int)(9.6*100) by
		/// (int)(5.4*100), a 960 by 540 texture.
		/// </summary>
		public float myTextureSizeX = 100f;

		public float myTextureSizeY = 100f;
		
		/// <summary>
		/// Default constructor. Used to Vellalio Factory, don't change this.
		/// </summary>
		protected OffscreenCameraTexture() {
		}
		
		protected override void onCreated () {
			MeshRenderer renderer = GetComponent<MeshRenderer>();
			
			if (renderer == null)
				renderer = addComponent<MeshRenderer>();
			
			MeshFilter filter = GetComponent<MeshFilter>();
			if (filter == null)
				filter = addComponent<MeshFilter>();
		}
		
		public Camera getCamera() {
			return myCamera;
		}
		
		public void _onCreated () {
			MeshRenderer renderer = GetComponent<MeshRenderer>();
			
			if (renderer == null)
				renderer = addComponent<MeshRenderer>();
			
			MeshFilter filter = GetComponent<MeshFilter>();
			if (filter == null)
				filter = addComponent<MeshFilter>();
			
			Mesh mesh = new Mesh();
			mesh.name = "Scripted_Plane_New_Mesh";
			Vector3[] vertices = {
				new Vector3(-mySizeX, -mySizeY, 0.01f),
				new Vector3(+mySizeX, -mySizeY, 0.01f),
				new Vector3(+mySizeX, +mySizeY, 0.01f),
				new Vector3(-mySizeX, +mySizeY, 0.01f)
			};
			mesh.vertices = vertices;
			
			Vector2[] uv = {
				new Vector2(0, 0),
				new Vector2(1, 0),
				new Vector2(1, 1),
				new Vector2(0, 1)
			};
			mesh.uv = uv;
			
			int[] triangles = {
				0, 2, 1, 
				0, 3, 2
			};
			mesh.triangles = triangles;
			
			mesh.RecalculateNormals ();
			filter.mesh = mesh;
			
			// The camera is configured only on the first build, so later changes to mySizeY or
			// layerName do not reach an existing camera.
			if (myCamera == null) {
				myCamera = gameObject.AddComponent<Camera>();
				myCamera.orthographic = true;
				// Orthographic size is half the visible height, so the view is 2*mySizeY tall, the
				// same height as the quad.
				myCamera.orthographicSize = mySizeY;
				// Starts from an empty mask so that only what CameraUtils.includeLayer adds gets
				// rendered.
				myCamera.cullingMask = 0;

				CameraUtils.includeLayer(myCamera, layerName);
			}
			
			// A new texture with a 16-bit depth buffer is made on every build; sizes of 0.5 with
			// 200 pixels per unit yield 100 by 100.
			RenderTexture rt = new RenderTexture((int)(mySizeX*myTextureSizeX), (int)(mySizeY*myTextureSizeY), 16);
			myCamera.targetTexture = rt;


			renderer.sharedMaterial = new Material(Shader.Find("Unlit/Transparent"));
			renderer.sharedMaterial.mainTexture = rt;
		}
		
		protected override void onApplyModifications() {
			base.onApplyModifications();
			_onCreated();
		}

		public override void serialize (ni.serialization.JsonSerializer serializer) {
			serializer.add("class", GetType().ToString());
			serializer.add("layerName", layerName);

			serializer.add("mySizeX", mySizeX);
			serializer.add("mySizeY", mySizeY);
			
			serializer.add("myTextureSizeX", myTextureSizeX);
			serializer.add("myTextureSizeY", myTextureSizeY);

			serializeTransformData (serializer);
			serializeFeatures(serializer);
		}

		public override void unSerialize (ni.serialization.JsonSerializer serializer) {
			this.layerName = serializer.getString("layerName", "Offscreen");
			mySizeX = serializer.getFloat("mySizeX", mySizeX);
			mySizeY = serializer.getFloat("mySizeY", mySizeY);
			
			myTextureSizeX = serializer.getFloat("myTextureSizeX", 100.0f);
			myTextureSizeY = serializer.getFloat("myTextureSizeY", 100.0f);

			unSerializeTransformData (serializer);
			unSerializeFeatures(serializer);
			_onCreated();
		}
		
	}
}

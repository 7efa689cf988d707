/*
 * Draws a flat rectangular water surface with the VellaLio/Water/WaterShine1 shader. Its ground
 * and shine colors are held as separate red, green, blue and alpha floats. onCreated adds the
 * renderer, filter and collider, builds a quad from sizeX and sizeY, and assigns a new material.
 * It then calls updateShader, which copies all nine shader floats onto that material. serialize
 * and unSerialize share the same keys plus transform data. Values loaded by unSerialize reach the
 * material only when updateShader runs again.
 */
using System;
using ni.game.based.text;
using UnityEngine;
using ni.utils.str;
using ni.serialization;

namespace ni.game.based {
	[ExecuteInEditMode]
	public class WaterShineObject : DisplayObject {

		/// <summary>
		/// Null until onCreated has built it; updateShader checks for that and does nothing before
		/// then.
		/// </summary>
		private Material myMaterial;

		/// <summary>
		/// Half extents: the default 10 gives a quad running from -10 to +10 on each axis.
		/// </summary>
		public float sizeX = 10;
		public float sizeY = 10;
		
		[Range(0f, 1000f)]
		public float _CellSize = 8f; 

		/// <summary>
		/// Ground channels default to 0.2, 0.4, 0.6 with alpha 0.2; Range bounds only the inspector
		/// slider, not values set from code.
		/// </summary>
		[Range(0f, 1f)]
		public float _RedGround = 0.2f;

		[Range(0f, 1f)]
		public float _GreenGround = 0.4f;

		[Range(0f, 1f)]
		public float _BlueGround = 0.6f;

		[Range(0f, 1f)]
		public float _AlphaGround = 0.2f;

		[Range(0f, 1f)]
		public float _RedShine = 0.85f;
		
		[Range(0f, 1f)]
		public float _GreenShine = 0.9f;

		[Range(0f, 1f)]
		public float _BlueShine = 1f;

		[Range(0f, 1f)]
		public float _AlphaShine = 0.2f;
		
		
		/// <summary>
		/// Default constructor. Used to Vellalio Factory, don't change this.
		/// </summary>
		protected WaterShineObject() {
		}
		
		protected override void onCreated () {
			addComponent<MeshRenderer>();
			addComponent<MeshFilter>();
			addComponent<MeshCollider>();
			
			
			Mesh mesh = new Mesh();
			mesh.name = "Scripted_Plane_New_Mesh";
			// Corners run bottom-left, bottom-right, top-right, top-left at z 0.01, the order the
			// triangle indices rely on.
			Vector3[] vertices = {
				new Vector3(-sizeX, -sizeY, 0.01f),
				new Vector3(+sizeX, -sizeY, 0.01f),
				new Vector3(+sizeX, +sizeY, 0.01f),
				new Vector3(-sizeX, +sizeY, 0.01f)
			};
			mesh.vertices = vertices;
			
			Vector2[] uv = {
				new Vector2(0, 0),
				new Vector2(0, 1),
				new Vector2(1, 1),
				new Vector2(1, 0)
			};
			mesh.uv = uv;
			
			// Two triangles share the diagonal between vertices 0 and 2 and together cover the
			// quad.
			int[] triangles = {
				0, 2, 1, 
				0, 3, 2
			};
			mesh.triangles = triangles;
			
			mesh.RecalculateNormals ();
			GetComponent<MeshFilter>().mesh = mesh;
			
			MeshRenderer renderer = GetComponent<MeshRenderer>();
			
			Shader shader = Shader.Find("VellaLio/Water/WaterShine1");
			myMaterial = new Material(shader);
			renderer.sharedMaterial = myMaterial;

			updateShader ();
		}
		
		public void updateShader() {
			if(myMaterial == null)
				return;
			
			myMaterial.SetFloat("_CellSize", _CellSize); 
			myMaterial.SetFloat("_RedGround", _RedGround); 
			myMaterial.SetFloat("_GreenGround", _GreenGround); 
			myMaterial.SetFloat("_BlueGround", _BlueGround); 
			myMaterial.SetFloat("_AlphaGround", _AlphaGround); 
			
			myMaterial.SetFloat("_RedShine", _RedShine);
			myMaterial.SetFloat("_GreenShine", _GreenShine); 
			myMaterial.SetFloat("_BlueShine", _BlueShine); 
			myMaterial.SetFloat("_AlphaShine", _AlphaShine);
		}

		public override void serialize (ni.serialization.JsonSerializer serializer) {
			serializer.add("class", GetType().ToString());

			serializer.add("sizeX", sizeX);
			serializer.add("sizeY", sizeY);

			serializer.add("_CellSize", _CellSize);
			serializer.add("_RedGround", _RedGround);
			serializer.add("_GreenGround", _GreenGround);
			serializer.add("_BlueGround", _BlueGround);
			serializer.add("_AlphaGround", _AlphaGround);
			serializer.add("_RedShine", _RedShine);
			serializer.add("_GreenShine", _GreenShine);
			serializer.add("_BlueShine", _BlueShine);
			serializer.add("_AlphaShine", _AlphaShine);

			serializeTransformData (serializer);
		}

		public override void unSerialize (ni.serialization.JsonSerializer serializer) {
			// Absent keys take the defaults here: _CellSize falls back to 8, and every color
			// channel, alpha included, falls back to 0.
			this.sizeX = serializer.getInt("sizeX", 10);
			this.sizeY = serializer.getInt("sizeY", 10);

			_CellSize = serializer.getFloat("_CellSize", 8);
			_RedGround = serializer.getFloat("_RedGround", 0);
			_GreenGround = serializer.getFloat("_GreenGround", 0);
			_BlueGround = serializer.getFloat("_BlueGround", 0);
			_AlphaGround = serializer.getFloat("_AlphaGround", 0);
			_RedShine = serializer.getFloat("_RedShine", 0);
			_GreenShine = serializer.getFloat("_GreenShine", 0);
			_BlueShine = serializer.getFloat("_BlueShine", 0);
			_AlphaShine = serializer.getFloat("_AlphaShine", 0);

			unSerializeTransformData (serializer);
		}
		
	}
}

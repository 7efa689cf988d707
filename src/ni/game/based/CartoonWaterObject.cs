/*
 * Draws a flat rectangular water surface with the VellaLio/Water/CartoonWater shader and keeps its
 * tuning values in inspector fields and in JSON. onCreated adds the renderer, filter and collider,
 * then builds a quad from sizeX and sizeY. It assigns a new material and calls updateShader to
 * push the fields into it. serialize and unSerialize use the same keys plus transform data.
 * unSerialize only sets fields, which reach the material on the next updateShader call.
 */
using System;
using ni.game.based.text;
using UnityEngine;
using ni.utils.str;
using ni.serialization;

namespace ni.game.based {
	[ExecuteInEditMode]
	public class CartoonWaterObject : DisplayObject {

		/// <summary>
		/// Created in onCreated and owned by this object; while it is null, updateShader returns
		/// without doing anything.
		/// </summary>
		private Material myMaterial;

		/// <summary>
		/// Half extents of the quad: the default 10 puts corners at -10 and +10 on both axes, a 20
		/// by 20 plane.
		/// </summary>
		public float sizeX = 10;
		public float sizeY = 10;
		
		/// <summary>
		/// Range bounds only the inspector slider; values assigned from code or by unSerialize are
		/// not clamped.
		/// </summary>
		[Range(0f, 1000f)]
		public float _WaveSpeed = 0.7f; 
		
		[Range(0f, 1000f)]
		public float _Scale = 300f;
		
		[Range(0f, 1000f)]
		public float _Fallof = 1f;
		
		[Range(0f, 1000f)]
		public float _Spread = 1f;
		
		[Range(0f, 1000f)]
		public float _TTT = 1000f;
		
		public Color _GroundColor = new Color(0.2f, 0.4f, 0.6f);

		public Color _ShineColor = new Color(0.4f, 0.6f, 0.8f);
		
		[Range(0f, 1f)]
		public float _FinalAlpha = 0.05f;
		
		
		
		/// <summary>
		/// Default constructor. Used to Vellalio Factory, don't change this.
		/// </summary>
		protected CartoonWaterObject() {
		}
		
		protected override void onCreated () {
			addComponent<MeshRenderer>();
			addComponent<MeshFilter>();
			addComponent<MeshCollider>();
			
			
			Mesh mesh = new Mesh();
			mesh.name = "Scripted_Plane_New_Mesh";
			// Corners run bottom-left, bottom-right, top-right, top-left, all at z 0.01; the
			// triangle indices below rely on this order.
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
			
			// Two triangles share the diagonal from vertex 0 to vertex 2 and together cover the
			// whole quad.
			int[] triangles = {
				0, 2, 1, 
				0, 3, 2
			};
			mesh.triangles = triangles;
			
			mesh.RecalculateNormals ();
			GetComponent<MeshFilter>().mesh = mesh;
			
			MeshRenderer renderer = GetComponent<MeshRenderer>();
			
			Shader shader = Shader.Find("VellaLio/Water/CartoonWater");
			myMaterial = new Material(shader);
			renderer.sharedMaterial = myMaterial;

			updateShader ();
		}
		
		public void updateShader() {
			if(myMaterial == null)
				return;
			
			myMaterial.SetFloat("_WaveSpeed", _WaveSpeed); 
			myMaterial.SetFloat("_Scale", _Scale); 
			myMaterial.SetFloat("_Fallof", _Fallof); 
			myMaterial.SetFloat("_Spread", _Spread); 
			myMaterial.SetFloat("_TTT", _TTT); 
			myMaterial.SetFloat("_FinalAlpha", _FinalAlpha);
			myMaterial.SetColor("_GroundColor", _GroundColor);
			myMaterial.SetColor("_ShineColor", _ShineColor);
		}

		public override void serialize (ni.serialization.JsonSerializer serializer) {
			serializer.add("class", GetType().ToString());

			serializer.add("sizeX", sizeX);
			serializer.add("sizeY", sizeY);

			serializer.add("_WaveSpeed", _WaveSpeed);
			serializer.add("_Scale", _Scale);
			serializer.add("_Fallof", _Fallof);
			serializer.add("_Spread", _Spread);
			serializer.add("_TTT", _TTT);
			serializer.add("_FinalAlpha", _FinalAlpha);
			serializer.add("_GroundColor", SerializerHelper.stringFromColor(_GroundColor));
			serializer.add("_ShineColor", SerializerHelper.stringFromColor(_ShineColor));

			serializeTransformData (serializer);
		}

		public override void unSerialize (ni.serialization.JsonSerializer serializer) {
			// Absent keys fall back to the defaults given here, which are not the field
			// initializers: a record without _WaveSpeed loads 8, not 0.7.
			this.sizeX = serializer.getInt("sizeX", 10);
			this.sizeY = serializer.getInt("sizeY", 10);

			_WaveSpeed = serializer.getFloat("_WaveSpeed", 8);
			_Scale = serializer.getFloat("_Scale", 0);
			_Fallof = serializer.getFloat("_Fallof", 0);
			_Spread = serializer.getFloat("_Spread", 0);
			_TTT = serializer.getFloat("_TTT", 0);
			_FinalAlpha = serializer.getFloat("_FinalAlpha", 0);
			_GroundColor = SerializerHelper.colorFromString(serializer.getString("_GroundColor", "000000"));
			_ShineColor = SerializerHelper.colorFromString(serializer.getString("_ShineColor", "FFFFFF"));

			unSerializeTransformData (serializer);
		}
		
	}
}

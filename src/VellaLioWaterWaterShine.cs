/*
 * Sends eight floats to the shader found under "VellaLio/Water/WaterShine" and saves and restores
 * them under matching JSON keys; the ground and shine colors are given as separate per-channel
 * floats in 0 to 1 rather than Color values, so they serialize as plain numbers without
 * SerializerHelper.
 */
using UnityEngine;

[ExecuteInEditMode]
public class VellaLioWaterWaterShine : ni.camera.effects.BaseCameraEffect {
	
	[Range(0f, 1000f)]
	public float _CellSize = 8f;
	
	/// <summary>
	/// The default ground color is (0.6, 0.6, 0.8); values restored from JSON are not clamped to
	/// the slider range.
	/// </summary>
	[Range(0f, 1f)]
	public float _RedGround = 0.6f;
	
	[Range(0f, 1f)]
	public float _GreenGround = 0.6f;
	
	[Range(0f, 1f)]
	public float _BlueGround = 0.8f;
	
	/// <summary>
	/// The default shine color is (0.85, 0.9, 1) with _AlphaShine at 0.1; the shine has an alpha
	/// channel while the ground has none.
	/// </summary>
	[Range(0f, 1f)]
	public float _RedShine = 0.85f;
	
	[Range(0f, 1f)]
	public float _GreenShine = 0.9f;
	
	[Range(0f, 1f)]
	public float _BlueShine = 1f;
	
	[Range(0f, 1f)]
	public float _AlphaShine = 0.1f;


	public override void updateOnAwake() {
		shader = Shader.Find("VellaLio/Water/WaterShine");
	}

	public override void updateShader() {
		material.SetFloat("_CellSize", _CellSize);
		material.SetFloat("_RedGround", _RedGround);
		material.SetFloat("_GreenGround", _GreenGround);
		material.SetFloat("_BlueGround", _BlueGround);
		material.SetFloat("_RedShine", _RedShine);
		material.SetFloat("_GreenShine", _GreenShine);
		material.SetFloat("_BlueShine", _BlueShine);
		material.SetFloat("_AlphaShine", _AlphaShine);
		
	}

	override public void serialize( ni.serialization.JsonSerializer serializer ) {
		base.serialize(serializer);
		serializer.add( "_CellSize", _CellSize );
		serializer.add( "_RedGround", _RedGround );
		serializer.add( "_GreenGround", _GreenGround );
		serializer.add( "_BlueGround", _BlueGround );
		serializer.add( "_RedShine", _RedShine );
		serializer.add( "_GreenShine", _GreenShine );
		serializer.add( "_BlueShine", _BlueShine );
		serializer.add( "_AlphaShine", _AlphaShine );
	}
	
	override protected void _unSerializeImpl( ni.serialization.JsonSerializer serializer, bool callOnCreate) {
		// Base state comes first with false, so onCreated, when requested, runs after all eight
		// channels are back.
		base._unSerializeImpl(serializer, false);
		_CellSize = serializer.getFloat( "_CellSize" );
		_RedGround = serializer.getFloat( "_RedGround" );
		_GreenGround = serializer.getFloat( "_GreenGround" );
		_BlueGround = serializer.getFloat( "_BlueGround" );
		_RedShine = serializer.getFloat( "_RedShine" );
		_GreenShine = serializer.getFloat( "_GreenShine" );
		_BlueShine = serializer.getFloat( "_BlueShine" );
		_AlphaShine = serializer.getFloat( "_AlphaShine" );
		
		if (callOnCreate) {
			this.onCreated();							
		}
	}
	
}

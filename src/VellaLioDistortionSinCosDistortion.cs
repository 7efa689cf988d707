/*
 * Feeds five floats to the shader found under "VellaLio/Distortion/SinCosDistortion" on each
 * updateShader call, and saves and restores the same five floats through the JSON serializer under
 * keys equal to the field names.
 */
using UnityEngine;

[ExecuteInEditMode]
public class VellaLioDistortionSinCosDistortion : ni.camera.effects.BaseCameraEffect {
	public float _AX = 25f;
	
	public float _AY = 25f;
	
	public float _BX = 0.01f;
	
	public float _BY = 0.01f;
	
	public float _TimeScale = 1f;


	public override void updateOnAwake() {
		shader = Shader.Find("VellaLio/Distortion/SinCosDistortion");
	}

	public override void updateShader() {
		material.SetFloat("_AX", _AX);
		material.SetFloat("_AY", _AY);
		material.SetFloat("_BX", _BX);
		material.SetFloat("_BY", _BY);
		material.SetFloat("_TimeScale", _TimeScale);
		
	}

	override public void serialize( ni.serialization.JsonSerializer serializer ) {
		base.serialize(serializer);
		serializer.add( "_AX", _AX );
		serializer.add( "_AY", _AY );
		serializer.add( "_BX", _BX );
		serializer.add( "_BY", _BY );
		serializer.add( "_TimeScale", _TimeScale );
	}
	
	override protected void _unSerializeImpl( ni.serialization.JsonSerializer serializer, bool callOnCreate) {
		// Base state is read first with false, so the optional onCreated call below sees both the
		// base fields and these five restored.
		base._unSerializeImpl(serializer, false);
		_AX = serializer.getFloat( "_AX" );
		_AY = serializer.getFloat( "_AY" );
		_BX = serializer.getFloat( "_BX" );
		_BY = serializer.getFloat( "_BY" );
		_TimeScale = serializer.getFloat( "_TimeScale" );
		
		if (callOnCreate) {
			this.onCreated();							
		}
	}
	
}

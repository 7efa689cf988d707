/*
 * Sends five floats to the shader found under "VellaLio/Other/GhostShader" on each updateShader
 * call, and saves and restores them under matching JSON keys after the base class's own state.
 */
using UnityEngine;

[ExecuteInEditMode]
public class VellaLioOtherGhostShader : ni.camera.effects.BaseCameraEffect {
	
	/// <summary>
	/// Kept as a float like every other value here, since it is passed with SetFloat and read back
	/// with getFloat.
	/// </summary>
	public float _Iterations = 10f;
	
	public float _Radius = 0.01f;
	
	public float _TimeScale = 0.1f;
	
	public float _ShadowBrightness = 500f;
	
	public float _Brightness = 0.5f;


	public override void updateOnAwake() {
		shader = Shader.Find("VellaLio/Other/GhostShader");
	}

	public override void updateShader() {
		material.SetFloat("_Iterations", _Iterations);
		material.SetFloat("_Radius", _Radius);
		material.SetFloat("_TimeScale", _TimeScale);
		material.SetFloat("_ShadowBrightness", _ShadowBrightness);
		material.SetFloat("_Brightness", _Brightness);
		
	}

	override public void serialize( ni.serialization.JsonSerializer serializer ) {
		base.serialize(serializer);
		serializer.add( "_Iterations", _Iterations );
		serializer.add( "_Radius", _Radius );
		serializer.add( "_TimeScale", _TimeScale );
		serializer.add( "_ShadowBrightness", _ShadowBrightness );
		serializer.add( "_Brightness", _Brightness );
	}
	
	override protected void _unSerializeImpl( ni.serialization.JsonSerializer serializer, bool callOnCreate) {
		// Base fields are restored with false so that onCreated, if asked for, fires once, after
		// these five values are set.
		base._unSerializeImpl(serializer, false);
		_Iterations = serializer.getFloat( "_Iterations" );
		_Radius = serializer.getFloat( "_Radius" );
		_TimeScale = serializer.getFloat( "_TimeScale" );
		_ShadowBrightness = serializer.getFloat( "_ShadowBrightness" );
		_Brightness = serializer.getFloat( "_Brightness" );
		
		if (callOnCreate) {
			this.onCreated();							
		}
	}
	
}

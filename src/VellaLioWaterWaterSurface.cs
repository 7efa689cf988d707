/*
 * Sends four floats to the shader found under "VellaLio/Water/WaterSurface" and round-trips them
 * through JSON under keys matching the field names.
 */
using UnityEngine;

[ExecuteInEditMode]
public class VellaLioWaterWaterSurface : ni.camera.effects.BaseCameraEffect {
	
	/// <summary>
	/// This is the only signed slider here, running -10 to 10 and defaulting to 0; the others run 0
	/// to 100.
	/// </summary>
	[Range(-10f, 10f)]
	public float _ScrollX;
	
	[Range(0f, 100f)]
	public float _WaveSpeed = 10f;
	
	[Range(0f, 100f)]
	public float _FrequencyX = 34f;
	
	[Range(0f, 100f)]
	public float _AmplitudeX = 0.005f;


	public override void updateOnAwake() {
		shader = Shader.Find("VellaLio/Water/WaterSurface");
	}

	public override void updateShader() {
		material.SetFloat("_ScrollX", _ScrollX);
		material.SetFloat("_WaveSpeed", _WaveSpeed);
		material.SetFloat("_FrequencyX", _FrequencyX);
		material.SetFloat("_AmplitudeX", _AmplitudeX);
		
	}

	override public void serialize( ni.serialization.JsonSerializer serializer ) {
		base.serialize(serializer);
		serializer.add( "_ScrollX", _ScrollX );
		serializer.add( "_WaveSpeed", _WaveSpeed );
		serializer.add( "_FrequencyX", _FrequencyX );
		serializer.add( "_AmplitudeX", _AmplitudeX );
	}
	
	override protected void _unSerializeImpl( ni.serialization.JsonSerializer serializer, bool callOnCreate) {
		// Restores the base first with false, then these four fields, then calls onCreated only if
		// callOnCreate is true.
		base._unSerializeImpl(serializer, false);
		_ScrollX = serializer.getFloat( "_ScrollX" );
		_WaveSpeed = serializer.getFloat( "_WaveSpeed" );
		_FrequencyX = serializer.getFloat( "_FrequencyX" );
		_AmplitudeX = serializer.getFloat( "_AmplitudeX" );
		
		if (callOnCreate) {
			this.onCreated();							
		}
	}
	
}

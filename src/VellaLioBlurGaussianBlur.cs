/*
 * Drives a blur camera effect: on awake it looks up the shader by name, each updateShader call
 * copies the five public floats into the material under identical property names, and serialize
 * and _unSerializeImpl write and read the same floats under the same keys once the base class has
 * handled its own state.
 */
using UnityEngine;

[ExecuteInEditMode]
public class VellaLioBlurGaussianBlur : ni.camera.effects.BaseCameraEffect {
	/// <summary>
	/// Range only bounds the inspector slider; values read back in _unSerializeImpl are assigned
	/// without clamping.
	/// </summary>
	[Range(0.0f, 30f)]
	public float _Radius = 15f;
	
	public float _Resolution = 800f;
	
	[Range(0.0f, 100f)]
	public float _HorizontalStep = 0.5f;
	
	[Range(0.0f, 100f)]
	public float _VerticalStep = 0.5f;
	
	[Range(0.0f, 2f)]
	public float _Brightness = 1f;


	public override void updateOnAwake() {
		shader = Shader.Find("VellaLio/Blur/GaussianBlur");
	}

	public override void updateShader() {
		material.SetFloat("_Radius", _Radius);
		material.SetFloat("_Resolution", _Resolution);
		material.SetFloat("_HorizontalStep", _HorizontalStep);
		material.SetFloat("_VerticalStep", _VerticalStep);
		material.SetFloat("_Brightness", _Brightness);	
	}

	override public void serialize( ni.serialization.JsonSerializer serializer ) {
		base.serialize(serializer);
		serializer.add( "_Radius", _Radius );
		serializer.add( "_Resolution", _Resolution );
		serializer.add( "_HorizontalStep", _HorizontalStep );
		serializer.add( "_VerticalStep", _VerticalStep );
		serializer.add( "_Brightness", _Brightness );
	}
	
	override protected void _unSerializeImpl( ni.serialization.JsonSerializer serializer, bool callOnCreate) {
		// The base gets false, and onCreated is instead called at the end when requested, once the
		// fields below hold their restored values.
		base._unSerializeImpl(serializer, false);
		_Radius = serializer.getFloat( "_Radius" );
		_Resolution = serializer.getFloat( "_Resolution" );
		_HorizontalStep = serializer.getFloat( "_HorizontalStep" );
		_VerticalStep = serializer.getFloat( "_VerticalStep" );
		_Brightness = serializer.getFloat( "_Brightness" );
		
		if (callOnCreate) {
			this.onCreated();							
		}
	}
	
}

/*
 * Passes a tint color and an intensity to the shader found under "VellaLio/Other/TintShader", and
 * in the JSON round trip stores the color as a string and the intensity as a float.
 */
using UnityEngine;

[ExecuteInEditMode]
public class VellaLioOtherTintShader : ni.camera.effects.BaseCameraEffect {
	
	/// <summary>
	/// Starts as an all-zero color until set in the inspector or restored from JSON.
	/// </summary>
	public Color _Tint;
	
	public float _Intensity = 0.1f;


	public override void updateOnAwake() {
		shader = Shader.Find("VellaLio/Other/TintShader");
	}

	public override void updateShader() {
		material.SetColor("_Tint", _Tint);
		material.SetFloat("_Intensity", _Intensity);
		
	}

	override public void serialize( ni.serialization.JsonSerializer serializer ) {
		base.serialize(serializer);
		serializer.add( "_Tint", ni.serialization.SerializerHelper.stringFromColor( _Tint ) );
		serializer.add( "_Intensity", _Intensity );
	}
	
	override protected void _unSerializeImpl( ni.serialization.JsonSerializer serializer, bool callOnCreate) {
		base._unSerializeImpl(serializer, false);
		_Tint = ni.serialization.SerializerHelper.colorFromString( serializer.getString( "_Tint" ) );
		_Intensity = serializer.getFloat( "_Intensity" );
		
		if (callOnCreate) {
			this.onCreated();							
		}
	}
	
}

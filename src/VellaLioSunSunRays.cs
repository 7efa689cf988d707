/*
 * Sends one float _X, two ray colors and two speeds to the shader found under
 * "VellaLio/Sun/SunRays", and round-trips the same five values through JSON, with the colors
 * converted to strings by SerializerHelper.
 */
using UnityEngine;

[ExecuteInEditMode]
public class VellaLioSunSunRays : ni.camera.effects.BaseCameraEffect {
	public float _X;
	
	public float _Speed1 = 1.5f;
	
	public float _Speed2 = 1.1f;
	
	/// <summary>
	/// Both ray colors start at all zeros until set in the inspector or restored.
	/// </summary>
	public Color _RayColor1;
	
	public Color _RayColor2;


	public override void updateOnAwake() {
		shader = Shader.Find("VellaLio/Sun/SunRays");
	}

	public override void updateShader() {
		// updateShader sets values in a different order from serialize; the order has no effect
		// because each call is keyed by name.
		material.SetFloat("_X", _X);
		material.SetColor("_RayColor1", _RayColor1);
		material.SetColor("_RayColor2", _RayColor2);
		material.SetFloat("_Speed1", _Speed1);
		material.SetFloat("_Speed2", _Speed2);
		
	}

	override public void serialize( ni.serialization.JsonSerializer serializer ) {
		base.serialize(serializer);
		serializer.add( "_X", _X );
		serializer.add( "_RayColor1", ni.serialization.SerializerHelper.stringFromColor( _RayColor1 ) );
		serializer.add( "_RayColor2", ni.serialization.SerializerHelper.stringFromColor( _RayColor2 ) );
		serializer.add( "_Speed1", _Speed1 );
		serializer.add( "_Speed2", _Speed2 );
	}
	
	override protected void _unSerializeImpl( ni.serialization.JsonSerializer serializer, bool callOnCreate) {
		base._unSerializeImpl(serializer, false);
		_X = serializer.getFloat( "_X" );
		_RayColor1 = ni.serialization.SerializerHelper.colorFromString( serializer.getString( "_RayColor1" ) );
		_RayColor2 = ni.serialization.SerializerHelper.colorFromString( serializer.getString( "_RayColor2" ) );
		_Speed1 = serializer.getFloat( "_Speed1" );
		_Speed2 = serializer.getFloat( "_Speed2" );
		
		if (callOnCreate) {
			this.onCreated();							
		}
	}
	
}

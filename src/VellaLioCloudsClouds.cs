/*
 * Configures the shader found under "VellaLio/Clouds/Clouds": it is looked up by name on awake,
 * updateShader pushes nine floats and one color into the material, and the JSON round trip stores
 * the floats directly and the color as a string via SerializerHelper.
 */
using UnityEngine;

[ExecuteInEditMode]
public class VellaLioCloudsClouds : ni.camera.effects.BaseCameraEffect {
	
	public float _Amount = 0.9f;
	
	public float _Cloudiness = 1f;
	
	public float _Direction;
	
	public float _Transparancy = 0.25f;
	
	public float _Switch0;
	
	public float _Switch1;
	
	public float _Switch2;
	
	public float _SwitchColor;
	
	/// <summary>
	/// Never assigned in code, so it starts as the struct default (0,0,0,0), fully transparent
	/// black, until set in the inspector or restored.
	/// </summary>
	public Color _Color;
	
	public float _Speed = 0.001f;


	public override void updateOnAwake() {
		shader = Shader.Find("VellaLio/Clouds/Clouds");
	}

	public override void updateShader() {
		material.SetFloat("_Amount", _Amount);
		material.SetFloat("_Cloudiness", _Cloudiness);
		material.SetFloat("_Direction", _Direction);
		// The property name must match the shader's property character for character, and the same
		// string is reused as the JSON key.
		material.SetFloat("_Transparancy", _Transparancy);
		material.SetFloat("_Switch0", _Switch0);
		material.SetFloat("_Switch1", _Switch1);
		material.SetFloat("_Switch2", _Switch2);
		material.SetFloat("_SwitchColor", _SwitchColor);
		material.SetColor("_Color", _Color);
		material.SetFloat("_Speed", _Speed);
		
	}

	override public void serialize( ni.serialization.JsonSerializer serializer ) {
		base.serialize(serializer);
		serializer.add( "_Amount", _Amount );
		serializer.add( "_Cloudiness", _Cloudiness );
		serializer.add( "_Direction", _Direction );
		serializer.add( "_Transparancy", _Transparancy );
		serializer.add( "_Switch0", _Switch0 );
		serializer.add( "_Switch1", _Switch1 );
		serializer.add( "_Switch2", _Switch2 );
		serializer.add( "_SwitchColor", _SwitchColor );
		serializer.add( "_Color", ni.serialization.SerializerHelper.stringFromColor( _Color ) );
		serializer.add( "_Speed", _Speed );
	}
	
	override protected void _unSerializeImpl( ni.serialization.JsonSerializer serializer, bool callOnCreate) {
		base._unSerializeImpl(serializer, false);
		_Amount = serializer.getFloat( "_Amount" );
		_Cloudiness = serializer.getFloat( "_Cloudiness" );
		_Direction = serializer.getFloat( "_Direction" );
		_Transparancy = serializer.getFloat( "_Transparancy" );
		_Switch0 = serializer.getFloat( "_Switch0" );
		_Switch1 = serializer.getFloat( "_Switch1" );
		_Switch2 = serializer.getFloat( "_Switch2" );
		_SwitchColor = serializer.getFloat( "_SwitchColor" );
		// Colors travel as strings, so this read must pair with the stringFromColor call in
		// serialize.
		_Color = ni.serialization.SerializerHelper.colorFromString( serializer.getString( "_Color" ) );
		_Speed = serializer.getFloat( "_Speed" );
		
		if (callOnCreate) {
			this.onCreated();							
		}
	}
	
}

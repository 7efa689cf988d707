/*
 * Passes a float stencil value and a color multiplier to the shader found under
 * "VellaLio/Other/ComplexTint", and round-trips both through the JSON serializer, the color as a
 * string.
 */
using UnityEngine;

[ExecuteInEditMode]
public class VellaLioOtherComplexTint : ni.camera.effects.BaseCameraEffect {
	
	/// <summary>
	/// Held as a float because it is sent with SetFloat and stored with getFloat; defaults to 0.
	/// </summary>
	public float _StencilID;
	
	/// <summary>
	/// Defaults to the Color struct default, with all channels zero.
	/// </summary>
	public Color _CustomColorMultiplier;


	public override void updateOnAwake() {
		shader = Shader.Find("VellaLio/Other/ComplexTint");
	}

	public override void updateShader() {
		material.SetFloat("_StencilID", _StencilID);
		material.SetColor("_CustomColorMultiplier", _CustomColorMultiplier);
		
	}

	override public void serialize( ni.serialization.JsonSerializer serializer ) {
		base.serialize(serializer);
		serializer.add( "_StencilID", _StencilID );
		serializer.add( "_CustomColorMultiplier", ni.serialization.SerializerHelper.stringFromColor( _CustomColorMultiplier ) );
	}
	
	override protected void _unSerializeImpl( ni.serialization.JsonSerializer serializer, bool callOnCreate) {
		base._unSerializeImpl(serializer, false);
		_StencilID = serializer.getFloat( "_StencilID" );
		_CustomColorMultiplier = ni.serialization.SerializerHelper.colorFromString( serializer.getString( "_CustomColorMultiplier" ) );
		
		if (callOnCreate) {
			this.onCreated();							
		}
	}
	
}

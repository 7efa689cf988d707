/*
 * Attaches the shader found under "VellaLio/Other/RainShader" with no tunable values: updateShader
 * sets nothing, and serialization writes and reads only the base class's state before the optional
 * onCreated call.
 */
using UnityEngine;

[ExecuteInEditMode]
public class VellaLioOtherRainShader : ni.camera.effects.BaseCameraEffect {

	public override void updateOnAwake() {
		shader = Shader.Find("VellaLio/Other/RainShader");
	}

	public override void updateShader() {
		
	}

	override public void serialize( ni.serialization.JsonSerializer serializer ) {
		base.serialize(serializer);
	}
	
	override protected void _unSerializeImpl( ni.serialization.JsonSerializer serializer, bool callOnCreate) {
		base._unSerializeImpl(serializer, false);
		
		if (callOnCreate) {
			this.onCreated();							
		}
	}
	
}

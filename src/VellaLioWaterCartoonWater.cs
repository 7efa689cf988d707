/*
 * Passes six floats and two colors to the shader found under "VellaLio/Water/CartoonWater"; unlike
 * the other effects here, it overrides neither serialize nor _unSerializeImpl, so none of these
 * fields pass through the JSON serializer in this class.
 */
using UnityEngine;

[ExecuteInEditMode]
public class VellaLioWaterCartoonWater : ni.camera.effects.BaseCameraEffect {
	
	[Range(0f, 1000f)]
	public float _WaveSpeed = 0.85f;
	
	[Range(0f, 1000f)]
	public float _Scale = 256f;
	
	[Range(0f, 1000f)]
	public float _Fallof = 64f;
	
	[Range(0f, 1000f)]
	public float _Spread = 10f;
	
	[Range(0f, 1000f)]
	public float _TTT = 512f;
	
	/// <summary>
	/// Both colors default to all zeros.
	/// </summary>
	public Color _GroundColor;
	
	public Color _ShineColor;
	
	[Range(0f, 1f)]
	public float _FinalAlpha = 0.2f;


	public override void updateOnAwake() {
		shader = Shader.Find("VellaLio/Water/CartoonWater");
	}

	public override void updateShader() {
		material.SetFloat("_WaveSpeed", _WaveSpeed);
		material.SetFloat("_Scale", _Scale);
		material.SetFloat("_Fallof", _Fallof);
		material.SetFloat("_Spread", _Spread);
		material.SetFloat("_TTT", _TTT);
		material.SetColor("_GroundColor", _GroundColor);
		material.SetColor("_ShineColor", _ShineColor);
		material.SetFloat("_FinalAlpha", _FinalAlpha);
		
	}

}

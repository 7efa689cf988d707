/*
 * Glow effect: each frame it runs a command buffer into a screen-sized highlight texture and blurs
 * that texture with the base material. It masks the blur with pass 0 of the highlight material,
 * then composites the source with pass 1 using that mask. Shaders are looked up by name, and the
 * buffers are created, in updateOnAwake.
 */
using UnityEngine;
using UnityEngine.Rendering;

namespace ni.camera.effects
{
	[ExecuteInEditMode]
	public class GlowPostEffect : BaseCameraEffect
	{
		public GlowPostEffect()
		{
		}

		private RenderTexture m_highlightRT;
		
		private RenderTargetIdentifier m_rtID;
		
		private CommandBuffer m_renderBuffer;
		
		private Material m_highlightMaterial;
		
		public override void updateOnAwake()
		{
			base.updateOnAwake();
			
			m_highlightMaterial = new Material(Shader.Find("VellaLio/Other/highlightobject"));
			// This must be set before the base material is first read, because the getter builds
			// the material from this shader once.
			shader = Shader.Find("VellaLio/Blur/GaussianBlur");
			CreateBuffers();
			
			Debug.LogError(m_highlightMaterial);
		}
		
		public override void updateShader()
		{
		}
		
		
		//BaseCameraEffect
		//-------------------------------------------------
		public override void OnRenderImage(RenderTexture src, RenderTexture dst)
		{
			RenderHighlights();
			
			RenderTexture temp = RenderTexture.GetTemporary(Screen.width, Screen.height, 0);

			Graphics.Blit(m_highlightRT, temp, material);
			m_highlightMaterial.SetTexture("_OccludeMap", m_highlightRT);
			// Source and destination are separate textures here.
			RenderTexture masked = RenderTexture.GetTemporary(Screen.width, Screen.height, 0);
			// Pass 0 reads the unblurred highlight through _OccludeMap and the blurred image as
			// the blit source.
			Graphics.Blit(temp, masked, m_highlightMaterial, 0 );
			
			m_highlightMaterial.SetTexture("_OccludeMap", masked);
			Graphics.Blit (src, dst, m_highlightMaterial, 1);
			
			RenderTexture.ReleaseTemporary(masked);
			RenderTexture.ReleaseTemporary(temp);
		}
		
		private void CreateBuffers()
		{
			m_highlightRT = new RenderTexture(Screen.width, Screen.height, 0);
			
			m_rtID = new RenderTargetIdentifier(m_highlightRT);
			
			m_renderBuffer = new CommandBuffer();
		}
		
		private void RenderHighlights()
		{
			m_renderBuffer.SetRenderTarget(m_rtID);
			RenderTexture.active = m_highlightRT;
			Graphics.ExecuteCommandBuffer(m_renderBuffer);
			
			// Resetting the active target afterwards leaves later rendering unaffected by the
			// highlight texture.
			RenderTexture.active = null;
		}
	}
}

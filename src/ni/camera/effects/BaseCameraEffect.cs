/*
 * Base post-processing component that blits the camera image through a material built on demand
 * from the public shader. Unity's Awake calls updateOnAwake and onCreated calls updateShader for
 * subclass setup. The material is destroyed along with the object.
 */
using UnityEngine;
using ni.game.based;

namespace ni.camera.effects
{
	[ExecuteInEditMode]
	public class BaseCameraEffect : FeatureObject
	{
		public BaseCameraEffect()
		{
		}
		
		/// <summary>
		/// Material of effect
		/// </summary>
		protected Material material 
		{
			get {
				// Unity's bool conversion is false for null or destroyed objects, so the material
				// is rebuilt from the current shader when needed.
				if(!_material)
				{	
					_material = new Material(shader);
				}
				
				return _material;
			}
		}
		
		public Shader shader;
		
		/// <summary>Material of Effect</summary>
		protected Material _material;
		
		//BaseObject
		//--------------------------------------------------
		protected override void onCreated()
		{
			base.onCreated();
			updateShader();
		}
		
		protected override void onDestroyEvent()
		{
			base.onDestroyEvent();
			// Reading the property here creates a material if none existed, then destroys it.
			BaseObject.destroy(material);
		}
		
		//--------------------------------------------------
		
		public virtual void updateOnAwake()
		{
			
		}
		
		public virtual void updateShader()
		{
			
		}
		
		void Awake()
		{
			updateOnAwake();
		}
		
		/// <summary>
		/// Blit the source texture onto destionation texture with a material
		/// </summary>
		public virtual void OnRenderImage(RenderTexture src, RenderTexture dst)
		{
			Graphics.Blit(src, dst, material);
		}
	}
}

/*
 * Briefing window with a blurred backdrop. An offscreen camera texture is added as a child, and a
 * blur component is attached to it. Tweens then animate the blur radius and the brightness. A
 * destroy handler removes the tweens and the camera texture with the window. The
 * "ButtonBackground" child is pinned to the right screen edge at creation and on each screen-size
 * change.
 */
using ni.game.based;
using ni.screen;
using ni.tween;
using ni.tween.ease;
using UnityEngine;

namespace ni.ui
{
    public class UIWindowBriefing : UIWindowBaseObject
    {
        public UIWindowBriefing()
        {
        }

        protected override void onCreated()
        {
            base.onCreated();

			setNextButtonPosition();

            OffscreenCameraTexture cameraTex = BaseObject.createObject<OffscreenCameraTexture>();
            cameraTex.name = "BriefingCameraTexture";
            // The texture size fields are set before _onCreated is called by hand on the next
            // lines, so creation runs with 4 by 4.
            cameraTex.myTextureSizeX = 4;
            cameraTex.myTextureSizeY = 4;
            cameraTex._onCreated();
            // ~0 sets every bit, so this camera renders all layers.
            cameraTex.getCamera().cullingMask = ~0;
            addChild(cameraTex);

            VellaLioBlurGaussianBlur blurComponent = cameraTex.gameObject.AddComponent<VellaLioBlurGaussianBlur>();
            blurComponent._Brightness = 1;
            blurComponent._HorizontalStep = 0.5f;
            blurComponent._VerticalStep = 0.5f;
            // 2F * 1000F is 2000.
            blurComponent._Resolution = 2F * 1000F;
            blurComponent.updateShader();

            // Local z 11 places the texture behind the window content, which sits at z 0 or less.
            cameraTex.transform.SetLocalZ(11);


            // The two tweens run in sequence: brightness rises from 1 to 1.05 over 0.5, then falls
            // to 0.8 over 0.1, both with exponential ease-out. Each step pushes the value into the
            // shader.
            ITween[] tweenChainBrightnessParams = new ITween[] 
                {
                    new Tween(0.5f,
                        1f, 1.05f, 
                        EaseExponential.easeOut,
                        (value) =>
                        {
                            blurComponent._Brightness = (float)value;
                            blurComponent.updateShader();
                        }),
                    new Tween(0.1f,
                        1.05f, 0.8f, 
                        EaseExponential.easeOut,
                        (value) =>
                        {
                            blurComponent._Brightness = (float)value;
                            blurComponent.updateShader();
                        })
                        

                };

            ITween tweenBrightness = TweenEngine.addTween(new TweenChain(tweenChainBrightnessParams));

            // Runs alongside the brightness chain: the blur radius grows from 0 to 30 over the
            // same 0.5.
            ITween tweenBlur = TweenEngine.addTween(
                        new Tween(
                            0.5f,
                            0, 30, null,                            
                            (value) =>
                            {
                                blurComponent._Radius = (float)value;
                                blurComponent.updateShader();
                            },
                            false
                        )
                      ); 

            // Tween and texture references are captured in this closure, so they are destroyed
            // together with the window.
            this.addDestroyHandler(() =>
            {
                tweenBlur.destroy();
                cameraTex.destroy();
                tweenBrightness.destroy();
            });
        }

        protected override void onChangeScreenSize(ChangeScreenSizeEvent evt)
        {
			setNextButtonPosition();			
        }

		private void setNextButtonPosition()
		{
			var nextBtn = getChildByName<SpriteObject>("ButtonBackground");
			if (nextBtn != null)
			{
				// x = maxX - width / 2 puts the button's right edge on the right screen edge.
				// Example: maxX 8 and width 2 give x 7.
				nextBtn.gameObject.transform.SetLocalX(ni.utils.camera.CameraUtils.getMaxX() - nextBtn.getSize().x / 2);
			}
		}
    }
}

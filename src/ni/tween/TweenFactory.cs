using ni.game.based;
using ni.tween.ease;
using UnityEngine;

namespace ni.tween {
	/// <summary>
	/// Ready-made tweens shared by the windows and tooltips. Scales are relative to the object's
	/// scale at the call, and a setter does nothing once its object is destroyed.
	/// </summary>
	public static class TweenFactory {
		/// <summary>
		/// Fades the object in from transparent while it grows from 0.6 past 1.06 and settles at
		/// 1 (0.6 s in all). The tween is returned, not added to the engine.
		/// </summary>
		public static ITween alphaZoomEffect(ref DisplayObject displayObject) {
			DisplayObject disObj = displayObject;
			Vector3 scale0 = displayObject.transform.localScale;

			return new TweenChain(
				new Tween(0.5f, 0f, 1f, EaseExponential.easeOut,
					value => {
						if (disObj != null) {
							float t = (float)value;
							float scale = 0.6f + 0.46f * t;
							disObj.transform.localScale = new Vector3(scale0.x * scale, scale0.y * scale, scale0.z);
							disObj.setAlpha(t);
						}
					}),
				new Tween(0.1f, 1.06f, 1f, EaseLinear.easeNone,
					value => {
						if (disObj != null) {
							float scale = (float)value;
							disObj.transform.localScale = new Vector3(scale0.x * scale, scale0.y * scale, scale0.z);
						}
					})
			);
		}

		/// <summary>
		/// The popup appearance: the object rises from 0.3 below position (a local position) to it
		/// in 0.5 s, while it grows from 0.6 past 1.06 and settles at 1 (0.6 s). completed runs
		/// when the growth ends. The tweens are added to the engine here.
		/// </summary>
		public static void standardPopupJump(ref GameObject go, Vector3 position, TweenCompleted completed = null) {
			GameObject obj = go;
			Vector3 scale0 = go.transform.localScale;

			go.transform.localScale = new Vector3(scale0.x * 0.6f, scale0.y * 0.6f, scale0.z);
			go.transform.localPosition = new Vector3(position.x, position.y - 0.3f, position.z);

			ITween scaleTween = new TweenChain(
				new Tween(0.5f, 0.6f, 1.06f, EaseExponential.easeOut,
					value => {
						if (obj != null) {
							float scale = (float)value;
							obj.transform.localScale = new Vector3(scale0.x * scale, scale0.y * scale, scale0.z);
						}
					}),
				new Tween(0.1f, 1.06f, 1f, EaseLinear.easeNone,
					value => {
						if (obj != null) {
							float scale = (float)value;
							obj.transform.localScale = new Vector3(scale0.x * scale, scale0.y * scale, scale0.z);
						}
					})
			);
			scaleTween.setTweenCompletedDelegate(completed);

			ITween positionTween = new Tween(0.5f, -0.3f, 0f, null,
				value => {
					if (obj != null) {
						obj.transform.localPosition = new Vector3(position.x, position.y + (float)value, position.z);
					}
				});

			TweenEngine.addTween(scaleTween);
			TweenEngine.addTween(positionTween);
		}
	}
}

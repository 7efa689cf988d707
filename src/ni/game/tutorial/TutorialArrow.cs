/*
 * Sprite arrow that bobs along its own right axis, starting from the local position held when
 * setup is called. The first tween takes the offset from 0 to distance and the second brings it
 * back to 0, both with exponential ease-out. The chain repeats until the object is destroyed, and
 * the destroy handler then destroys the chain.
 */
using ni.utils.math;
using ni.game.based;
using ni.game.based.text;
using ni.tween;
using ni.tween.ease;
using ni.events;
using UnityEngine;

namespace ni.game.tutorial
{
	public class TutorialArrow : SpriteObject
	{
		public TutorialArrow()
		{
		}

		protected override void onCreated()
		{
			base.onCreated();
			base.setSprite("Textures/ui/tutorials/tutorial_arrow", false);
			// Shrinks the arrow to 0.56 of its size in x and y.
			base.transform.localScale = new Vector3(0.56f, 0.56f, 1f);
		}

		public void setup(float distance)
		{
			// Captured once, so each cycle oscillates around this point rather than drifting.
			Vector3 pos = base.transform.localPosition;

			ITween[] tweens = new ITween[]
			{
				new Tween(0.5f, 0f, distance, EaseExponential.easeOut, delegate(object value)
				{
					float offset = (float)value;
					base.transform.localPosition = pos + base.transform.right * offset;
				}, false),
				new Tween(0.9f, distance, 0f, EaseExponential.easeOut, delegate(object value)
				{
					float offset = (float)value;
					base.transform.localPosition = pos + base.transform.right * offset;
				}, false)
			};

			ITween tween1 = TweenEngine.addTween(new TweenChain(tweens).repeatable(true));

			addDestroyHandler(new HookHandler(delegate
			{
				tween1.destroy();
			}));
		}
	}
}

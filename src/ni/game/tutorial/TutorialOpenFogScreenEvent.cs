/*
 * Signal fired after openFogScreen has set up the tutorial overlay.
 */
using ni.events;
using ni.game.based;
using ni.ui;
using UnityEngine;
using ni.algo.collection;


namespace ni.game.tutorial
{
	public class TutorialOpenFogScreenEvent : AbstractEvent
	{

		public TutorialOpenFogScreenEvent()
		{
		}
	}
}

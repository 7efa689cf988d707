/*
 * Keeps the fog window pinned at z = 10 on every update.
 */
using ni.ui;
using UnityEngine;
using ni.game.based;


namespace ni.game.tutorial
{
	public class FogScreen : UIWindowBaseObject
	{

		public FogScreen()
		{
		}

		protected override void onUpdateEvent()
		{
			base.onUpdateEvent();
			base.transform.SetZ(10f);
		}
	}
}

/*
 * A Person drawn as a randomly chosen fish sprite that turns to face its target. The sprite is
 * built and set as the face before base.onCreated runs. The object sits on the Offscreen layer
 * unless low FPS was detected when it is unparked. Each reset gives it a random slow speed and the
 * workerBehaviour tree, and it has no job point.
 */
using UnityEngine;
using game.features;
using events;
using game.grid;
using ni.core;
using ni.utils;
using ni.ui;
using game.ee.systems;
using ni.@async;
using ni.utils.math;
using ni.game.based.flash;
using ni.events;
using ni.game.based;
using ni.resources;
using ni.ai.b3;

namespace game {
	public class Fish: Person
	{
		private SpriteObject mySpriteObject;
		private static string[] prefabs = new string[]{ 

			"Textures/tmp/Fish_1",
			"Textures/tmp/Fish_2",
			"Textures/tmp/Fish_3",
			"Textures/tmp/Fish_4"

		};

		public Fish()
		{

		}

		protected override void onCreated()
		{
			myFaceComponent.myFace = createFace();
			
			base.onCreated();
			setLayerDeep(transform, UnityEngine.LayerMask.NameToLayer("Offscreen"));

			myFaceComponent.myFace.transform.localPosition = new Vector3(0, 0, 0);
		}

		private BaseObject createFace()
		{
			mySpriteObject = createObject<SpriteObject>(null, true);
			mySpriteObject.transform.localScale=new Vector3(0.5f, 0.5f, 0.5f);
			int resIndex = NIMathUtils.rndInt() % prefabs.Length;
			mySpriteObject.setSprite(prefabs[resIndex], false);
			return mySpriteObject;

		}



		public override void unParking( Vector3 position )
		{
			if (BaseBootManager.LowFPSDetected)
			{
				setLayerDeep(transform, 0);
			}
			
			base.unParking( position );
			// -30001 is one below the -30000 of the EgyptLevel hover overlay.
			_setSortingOrderWithCaching(-30001);
		}

		protected override void onResetEvent()
		{
			base.onResetEvent();

			// With rndInt() % 10 in 0..9 the divisor runs from 15 to 24; for example 0.07 / 20 =
			// 0.0035.
			myPathFollowerComponent.mySpeed = 0.07f/(15+ NIMathUtils.rndInt()%10);

			Node behaviourTree = AIEngine.getBTree( "workerBehaviour" );
			setRootTask( behaviourTree );
		}
		
		public override EgyptPathNode getJobPoint( WorkersJobEvent job )
		{
			return null;
		}

		protected override void updateFace()
		{
			base.updateFace();
			
			ZOrderCorrectorSystem.calculateOrientation(myTargetComponent.myTarget, myTransformComponent, myOrientationComponent);
			// myRealOrientation is in radians; the sprite turns about Z by the same angle in
			// degrees.
			mySpriteObject.transform.rotation =  Quaternion.Euler(0f, 0f, myOrientationComponent.myRealOrientation*Mathf.Rad2Deg);
		}


	}

}

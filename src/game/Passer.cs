/*
 * A Person drawn as one of four randomly picked animated stranger clips playing "run" and driven
 * by the passerBehaviour tree. The static activeCount counts unparked passers across all
 * instances. The first passer to unpark queues a shared sound job that may play a talk sound, and
 * the last one to return queues a job that cancels it.
 */
using UnityEngine;
using game.features;
using events;
using game.grid;
using ni.game.based.flash;
using ni.ai.b3;
using ni;
using ni.core;
using ni.game.based;
using ni.utils;
using ni.resources;
using ni.@async;
using ni.utils.math;

namespace game
{
	public class Passer: Person
	{
		private static FunctionJob jobSound = null;
		/// <summary>
		/// Shared by every Passer; activeCount has to rise once per unParking and fall once per
		/// onBaseReturn for the sound job to start and stop at the right time.
		/// </summary>
		private static int activeCount = 0;

		private static string[] prefabs = new string[]{ 

			"Prefabs/Units/Strangers/Stranger_1/Stranger_1",
			"Prefabs/Units/Strangers/Stranger_2/Stranger_2",
			"Prefabs/Units/Strangers/Stranger_3/Stranger_3",
			"Prefabs/Units/Strangers/Stranger_4/Stranger_4"

		};
		int myIndex;

		public Passer()
		{
			myIndex = NIMathUtils.rndInt() % prefabs.Length;
		}

		protected override void onCreated()
		{
			myFaceComponent.myFace = createObject<FlashMovieClip>(null,true);
			((FlashMovieClip)myFaceComponent.myFace).setFromResource(prefabs[myIndex]);
			((FlashMovieClip)myFaceComponent.myFace).setSequence("run");
			
			base.onCreated();

			// Only Stranger_4, at index 3, gets a face offset.
			if (myIndex > 2)
			{
				myFaceComponent.myFace.transform.localPosition = new Vector3(-0.41f, 0.66f, 0);
			}

		}


		public override void unParking( Vector3 position )
		{
			base.unParking( position );
			if (activeCount == 0)
			{
				// * and % bind before -, so the delay is 10000 minus (20 * rndInt()) % 100;
				// rndInt() = 7 gives 10000 - 40 = 9960.
				jobSound = Core.gameplayProcessor.queueJob(10000 - 20*NIMathUtils.rndInt() % 100,delegate
				{
					// Values 0 to 54 play nothing, while 55 to 69, 70 to 84 and 85 to 99 play
					// talk1, talk2 and talk3 respectively.
					int value = NIMathUtils.rndInt() % 100;
					if (value < 55)
					{
						return;
					}

					if (value < 70)
					{
						Core.audioManager.playSound("talk1", false, 8);
					}
					else if (value < 85)
					{
						Core.audioManager.playSound("talk2", false, 8);
					}
					else
					{
						Core.audioManager.playSound("talk3", false, 8);
					}

				}, "AddPasserSoundJob",  true);
			}
			activeCount++;
			
		}

		public override void onBaseReturn()
		{
			activeCount--;
			if (activeCount == 0)
			{
				// The cancel runs as a queued job with zero delay; jobSound itself is not reset.
				Core.gameplayProcessor.queueJob(0, delegate
				{
					if (jobSound != null)
					{
						Core.gameplayProcessor.cancelJob(jobSound);
					}
				}, "PasserSoundStop");
			}

			base.onBaseReturn();
		}


		protected override void onResetEvent()
		{
			base.onResetEvent();
			myPathFollowerComponent.mySpeed =0.07f;
			Node behaviourTree = AIEngine.getBTree( "passerBehaviour" );
			setRootTask( behaviourTree );
		}

	}

}

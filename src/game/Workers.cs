/*
 * Defines two concrete Person types. Worker takes building jobs from the regular labor exchange.
 * Security takes jobs from the security exchange and is sent to fight a bandit occupying the job's
 * building. Each creates its face movie clip before calling base.onCreated, because the base
 * parents and positions that face.
 */
using UnityEngine;
using System.Collections.Generic;

using ni;
using ni.game;
using ni.game.based;
using ni.ee;
using ni.ai.steering;
using game.ee;
using game.ai;
using events;
using ni.game.based.flash;
using ni.time;
using ni.utils.calc;
using game.ee.components;
using ni.ai.b3;
using game.grid;
using ni.serialization;
using game.features;
using egypt;
using ni.utils.debug.gizmos;
using ni.utils.math;

namespace game
{
	public class Security : Person
	{
		Bandit myBandit;

		protected override void onCreated()
		{
			myFaceComponent.myFace  = BaseObject.createObject<FlashMovieClip> ();
			((FlashMovieClip)myFaceComponent.myFace).setFromResource("Prefabs/Units/Security/Security");
			((FlashMovieClip)myFaceComponent.myFace).setSequence("run");

			base.onCreated();
			myFaceComponent.myFace.transform.localPosition = new Vector3(-0.37f, 0.67f, 0f);

			myAnimatioComponent.myTool = "Hammer";
			myAnimatioComponent.myDefaultTool = "Hammer";

			myJobComponent.myLaborExchange = EgyptCore.securityLaborExchange;
		}
		
		protected override void onResetEvent()
		{
			base.onResetEvent();

			Node tree = AIEngine.getBTree("workerBehaviour");
			setRootTask(tree);

			// The tools are set again because the base reset calls myAnimatioComponent.reset().
			myAnimatioComponent.myDefaultTool = "Hammer";
			myAnimatioComponent.myTool = "Hammer";
		}

		public override EgyptPathNode getJobPoint(WorkersJobEvent job)
		{
			BuildingObject building = job.myHouse;
			
			List<Person> occup = building.getOccupants();
			
			// Takes the first occupant as the bandit and removes it from the list getOccupants
			// returned. This needs at least one occupant, and that occupant must be a Bandit.
			myBandit = occup[0] as Bandit;
			occup.RemoveAt(0);

			return myBandit.getSecurityPlace();
		}
		
		protected override void onPlaceToWork()
		{
			// On arrival both face each other, and the bandit switches to the "banditBattle" tree,
			// which sends it home once the job completes.
			lookAt(myBandit.transform.position);
			myBandit.lookAt(transform.position);

			myBandit.myBlackboard.setRootTask(AIEngine.getBTree("banditBattle"));
		}
	}


	public class Worker : Person
	{
		protected override void onCreated()
		{
			myFaceComponent.myFace  = BaseObject.createObject<FlashMovieClip> ();
			((FlashMovieClip)myFaceComponent.myFace).setFromResource("Prefabs/Units/Worker1/Worker1");
			((FlashMovieClip)myFaceComponent.myFace).setSequence("run");

			base.onCreated();

			myJobComponent.myLaborExchange = EgyptCore.laborExchange;
		}

		public override void onBaseReturn()
		{
			reportState ("RETURNED TO BASE");

			// Adds one back to the "workers" calc counter before the pool takes the object.
			CalcVarBase counter = Core.logicManager.getVariable("workers");
			counter.inc(1);

			base.onBaseReturn();
		}
		
		protected override void onResetEvent()
		{
			reportState("onResetEvent");
			
			base.onResetEvent();
			
			Node tree = AIEngine.getBTree("workerBehaviour");
			setRootTask(tree);
		}
		
		protected override void onPlaceToWork()
		{
			lookAt(myJobComponent.myCommand.myHouse.transform.position);
		}
	}
}

/*
 * Person variant with a bandit face and hammer tool that takes jobs from the bandits' labor
 * exchange. On reset it returns to the "workerBehaviour" tree, and on reaching its work place it
 * switches to "banditDance". getJobPoint also reserves the road cell nearest the job point as a
 * security place, which getSecurityPlace returns.
 */
using ni;
using ni.game.based;
using ni.game.based.flash;
using ni.game.logic;
using ni.serialization;
using UnityEngine;

using ni.time;
using ni.utils.math;
using ni.ai.b3;

using game;
using egypt;

namespace game
{
	public class Bandit : Person
	{
		private features.EgyptPathNode securityPlace;

		public Bandit()
		{
			
		}
		
		override protected void onCreated()
		{			
			myFaceComponent.myFace = BaseObject.createObject<FlashMovieClip> ();
			((FlashMovieClip)myFaceComponent.myFace).setFromResource("Prefabs/Units/Bandit/Bandit");
			((FlashMovieClip)myFaceComponent.myFace).setSequence("run");
			base.onCreated();
			
			// The face offset is set after base.onCreated, once the face exists.
			myFaceComponent.myFace.transform.localPosition = new Vector3(-0.38f, 0.67f, 0f);
			
			myAnimatioComponent.myTool = "Hammer";
			myAnimatioComponent.myDefaultTool = "Hammer";
			
			myJobComponent.myLaborExchange = egypt.EgyptCore.banditsLaborExchange;
		}
		
		override protected void onResetEvent()
		{
			base.onResetEvent();
			Node workerTask = AIEngine.getBTree("workerBehaviour");
			setRootTask(workerTask);
			myAnimatioComponent.myDefaultTool = "Hammer";
			myAnimatioComponent.myTool = "Hammer";
		}

		override protected void onPlaceToWork()
		{
			reportState("time to dance");
			myBlackboard.setRootTask(AIEngine.getBTree("banditDance"));
		}

		public features.EgyptPathNode getSecurityPlace()
		{
			return this.securityPlace;
		}

		public override features.EgyptPathNode getJobPoint(events.WorkersJobEvent job)
		{
			reportState("setup place for security");
			features.EgyptPathNode jobPlace = base.getJobPoint(job);

			// The lock removes that cell from the job's pool so no other worker is given it. It
			// throws if the pool is empty.
			securityPlace = job.lockBuildingRoadCell(jobPlace);

			return jobPlace;
		}
	}
}

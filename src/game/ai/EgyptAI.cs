/*
 * Builds each named behaviour tree once and registers it with AIEngine, where persons look trees
 * up by name. For example, Worker and Security use "workerBehaviour", and Security switches a
 * bandit to "banditBattle".
 */
using UnityEngine;

using ni.serialization;
using ni.ai.b3;
using ni.ai.b3.nodes;
using game.ai.nodes;

namespace game.ai
{	
	public static class EgyptAI
	{
		static public void initAI()
		{
			Node workingNow = new Sequence("workingNow", new IfJobCompleted(), new RemoveJob(), new ReturnToBase());

			// NegationDecorator inverts MoveByPath's result, so the later steps run only once
			// MoveByPath stops succeeding. The final SignalActor reaches Person.onSignalDelegate
			// as "atPlaceToWork".
			Node runToWork = new Sequence("runToWork", new NegationDecorator(new MoveByPath()), new BeginJob(), new SignalActor("atPlaceToWork"));
			Node returnToBase = new Sequence("returnToBase", new FindJob(), new NegationDecorator(new MoveByPath()), new Parking());
			
			// Checked in order: enjoying comes first; then an active job is finished before the
			// worker returns to base; then a set job is walked to and begun. Without a job, the
			// worker runs FindJob, follows the path and parks.
			Node ifSetJob = new IfThenElse(new IfJobSet(), runToWork, returnToBase, new AlwaysSuccess());
			Node enjoy = new IfThenElse(new IfBoolVar("IsWorkingNow"), workingNow, ifSetJob, new AlwaysSuccess());
			Node mainSequance = new IfThenElse(new IfEnjoying(), new Enjoy(), enjoy, new AlwaysSuccess());
			
			Node wander = new Sequence("runAround", new MoveByPath());
			// Wanderers follow a path while they have one and otherwise look for a new one;
			// swimWander and followMouse below use the same pattern.
			Node passerBehaviour = new Selector("", new Sequence("", new IfHasPath(), wander), new FindWanderPath());
			
			Node goHome = new Sequence("goHome", new MoveMode(true), new NegationDecorator(new MoveByPath()), new Parking());

			AIEngine.addBTree("workerBehaviour", mainSequance);
			AIEngine.addBTree("passerBehaviour", passerBehaviour);
			
			Node runHome = new Sequence("runHome", new MoveMode(false), new NegationDecorator(new MoveByPath()), new Parking());
			AIEngine.addBTree("runHome", runHome);
			AIEngine.addBTree("goHome", goHome);
			AIEngine.addBTree("returnToBase", returnToBase);
			
			AIEngine.addBTree("idle", new IdleNode());

			// SetB3 swaps the tree by name through the lookup table: winners end in "idle", and
			// bandits after battle end in "returnToBase".
			Node goHomeAndWin = new Sequence("goWinning", new NegationDecorator(new MoveByPath()), new SetTarget(0, -5), new SetAnimation("win"), new SetB3(AIEngine.myLookupTable, "idle"));
			AIEngine.addBTree("winning", goHomeAndWin);
			
			Node goHomeAfterBattle = new Sequence("runHome", new RemoveJob(), new ReturnToBase(), new SetB3(AIEngine.myLookupTable, "returnToBase"));
			Node battleBanditBehaviour = new Sequence("banditBattle", new SetAnimation("work"), new IfJobCompleted(), goHomeAfterBattle);
			AIEngine.addBTree("banditBattle", battleBanditBehaviour);
			
			Node winBandit = new Sequence(string.Empty, new SetAnimation("win"), new BanditRotation());
			AIEngine.addBTree("banditDance", winBandit);

			Node follow = new Sequence("followPath", new IfHasPath(), new MoveByPath());
			Node wanderWater = new Sequence("findWaterPath", new FindWanderWaterPath());

			AIEngine.addBTree("swimWander", new Selector("swimWander", follow, wanderWater));
			AIEngine.addBTree("followMouse", new Selector("followMouse", follow, new FindPathToMouseClick()));
		}
	}
}

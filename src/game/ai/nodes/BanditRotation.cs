/*
 * Behaviour-tree node that slowly spins an entity through eight orientations, keeping its tick
 * count in the blackboard float "BanditRotationTime".
 */
using ni.ai.b3;
using ni.ee.components;
using ni.ee;
using ni.time;

namespace game.ai.nodes {
	public class BanditRotation: Node {
		public BanditRotation() : base("BanditRotation") {
		}
		
		public override NodeResult doJob(Entity entity, Blackboard blackboard, NodeResult childResult = NodeResult.Running) {
			if (TimeManager.isPaused) {
				return NodeResult.Success;
			}
			
			float myRotationTime = blackboard.getFloatVar("BanditRotationTime");
			// The counter climbs from 0 to 171 and resets on the next call, so one step happens
			// every 172 unpaused ticks. Orientation 0 wraps to 7.
			if (myRotationTime < 171/*other variations of interval works slow*/) {
				myRotationTime++;
			} else {
				myRotationTime = 0;
				
				OrientationComponent oc = entity.getComponent<OrientationComponent>(OrientationComponent.index);
				int orientation = oc.myOrientation - 1;
				if (orientation < 0)
					orientation = 7;
				
				oc.mySetOrientation = orientation;
			}
			
			blackboard.setFloatVar("BanditRotationTime", myRotationTime);
			
			return NodeResult.Success;
		}
	}
}

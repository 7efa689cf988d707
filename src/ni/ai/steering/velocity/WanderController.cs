using System;
using UnityEngine;
using ni.utils.math;

namespace ni.ai.steering.velocity
{
	/// <summary>
	/// Wandering: the target lies on a circle held ahead of the unit, and the point on that circle
	/// drifts a little at random on every call, so the path turns smoothly.
	/// </summary>
	public class WanderController
	{
		private float myWanderOffset;
		private float myWanderRadius;
		private float myWanderRate;
		private float myWanderOrientation;

		/// <summary>
		/// radius: radius of the circle; offset: distance of the circle ahead of the unit (as
		/// WanderJitterController takes radius, then distance); rate: the most the point on the circle
		/// turns in one call, in radians; orientation: where on the circle it starts, relative to the
		/// unit's heading.
		/// </summary>
		public WanderController(float radius, float offset, float rate, float orientation)
		{
			myWanderRadius = radius;
			myWanderOffset = offset;
			myWanderRate = rate;
			myWanderOrientation = orientation;
		}

		/// <summary>
		/// The next point to go to, for a unit at the position heading along the orientation.
		/// </summary>
		public Vector3 calculate(Vector3 position, float orientation)
		{
			// The difference of two uniform numbers: small turns are the most frequent.
			myWanderOrientation += (random() - random()) * myWanderRate;

			float targetOrientation = myWanderOrientation + orientation;
			Vector3 center = position + orientationToVector(orientation) * myWanderOffset;
			return center + orientationToVector(targetOrientation) * myWanderRadius;
		}

		private static Vector3 orientationToVector(float orientation)
		{
			return new Vector3(MathF.Cos(orientation), MathF.Sin(orientation), 0);
		}

		private static float random()
		{
			return NIMathUtils.rndInt() / (float) int.MaxValue;
		}
	}
}

using System;
using UnityEngine;
using ni.utils.math;

namespace ni.ai.steering.velocity
{
	/// <summary>
	/// Wandering with jitter: a point on a circle held ahead of the unit is pushed at random each
	/// call, in proportion to the time passed, and put back on the circle.
	/// </summary>
	public class WanderJitterController
	{
		private float myWanderRadius;
		private float myWanderDistance;
		private float myWanderJitter;

		// The point on the circle, in the unit's own frame: x along its heading, y to its left.
		private Vector3 myWanderTarget;

		/// <summary>
		/// radius: radius of the circle; distance: how far ahead of the unit the circle is; jitter:
		/// the most the point is pushed per second on each axis.
		/// </summary>
		public WanderJitterController(float radius, float distance, float jitter)
		{
			myWanderRadius = radius;
			myWanderDistance = distance;
			myWanderJitter = jitter;
		}

		/// <summary>
		/// Puts the point at a random place on the circle.
		/// </summary>
		public void init()
		{
			float theta = random() * 2 * MathF.PI;
			myWanderTarget = new Vector3(MathF.Cos(theta), MathF.Sin(theta), 0) * myWanderRadius;
		}

		/// <summary>
		/// The next point to go to, for a unit at the position moving with the velocity. A unit
		/// that stands still heads along x.
		/// </summary>
		public Vector3 calculate(Vector3 position, Vector3 velocity, float deltaTime)
		{
			float jitter = myWanderJitter * deltaTime;
			myWanderTarget = myWanderTarget + new Vector3((random() * 2 - 1) * jitter, (random() * 2 - 1) * jitter, 0);
			float length = myWanderTarget.magnitude;
			if (length > 0)
			{
				myWanderTarget = myWanderTarget * (myWanderRadius / length);
			}

			Vector3 heading = new Vector3(1, 0, 0);
			float speed = new Vector3(velocity.x, velocity.y, 0).magnitude;
			if (speed > 0)
			{
				heading = new Vector3(velocity.x / speed, velocity.y / speed, 0);
			}
			Vector3 side = new Vector3(-heading.y, heading.x, 0);

			return position + heading * (myWanderDistance + myWanderTarget.x) + side * myWanderTarget.y;
		}

		private static float random()
		{
			return NIMathUtils.rndInt() / (float) int.MaxValue;
		}
	}
}

using System;
using UnityEngine;

namespace ni.ai.steering
{
	/// <summary>
	/// Steering helpers in the x-y plane. An orientation is an angle in radians from the x axis,
	/// counter-clockwise, as a transform turned about z faces with its right.
	/// </summary>
	public static class SteeringVelocityUtils
	{
		public static float vectorToOrientation(Vector3 v)
		{
			return MathF.Atan2(v.y, v.x);
		}

		/// <summary>
		/// Turns the transform about z so that its right goes toward the direction, by at most
		/// maxAngle radians.
		/// </summary>
		public static void lookAtDirection(Vector3 direction, Transform t, float maxAngle)
		{
			Vector3 euler = t.eulerAngles;
			float current = euler.z / Mathf.Rad2Deg;
			float delta = vectorToOrientation(direction) - current;
			// The shorter way round, within -PI and PI.
			delta = delta - 2 * MathF.PI * MathF.Round(delta / (2 * MathF.PI));
			delta = Mathf.Clamp(delta, -maxAngle, maxAngle);

			t.eulerAngles = new Vector3(euler.x, euler.y, (current + delta) * Mathf.Rad2Deg);
		}

		/// <summary>
		/// The velocity that goes straight to the target at full speed.
		/// </summary>
		public static Vector3 seek(Vector3 position, Vector3 target, float maxSpeed)
		{
			Vector3 toTarget = target - position;
			float distance = toTarget.magnitude;
			if (distance == 0)
			{
				return Vector3.zero;
			}
			return toTarget * (maxSpeed / distance);
		}

		/// <summary>
		/// Moves the speed toward the desired one by at most maxAcceleration, within 0 and maxSpeed.
		/// </summary>
		public static float adjustSpeed(float currentSpeed, float desiredSpeed, float maxSpeed, float maxAcceleration)
		{
			float change = Mathf.Clamp(desiredSpeed - currentSpeed, -maxAcceleration, maxAcceleration);
			return Mathf.Clamp(currentSpeed + change, 0, maxSpeed);
		}
	}
}

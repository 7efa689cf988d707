/*
 * Contract for a steerable actor that has a position, a target and a look direction.
 */
using UnityEngine;

namespace ni.ai.b3
{
	public interface IActor
	{
		void addSteerDirection(Vector3 direction);
		void lookAt(Vector3 direction);
		Vector3 getPosition();
		Vector3 getTarget();
		void setTarget(Vector3 target);
	}
}

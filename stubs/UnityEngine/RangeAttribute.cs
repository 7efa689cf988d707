// Stand-in for the Unity engine: limits a field to a range in the editor, only the members the game calls.
namespace UnityEngine {
	public sealed class RangeAttribute : PropertyAttribute {
		public readonly float min;
		public readonly float max;

		public RangeAttribute(float min, float max) {
			this.min = min;
			this.max = max;
		}
	}
}

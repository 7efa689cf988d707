// Stand-in for the Unity engine: the transform of UI elements, only the members the game calls.
namespace UnityEngine {
	public sealed class RectTransform : Transform {
		public Vector2 sizeDelta { get; set; } = new Vector2(100f, 100f);

		internal override void copyFrom(Transform other) {
			base.copyFrom(other);
			RectTransform rect = other as RectTransform;
			if (rect != null) {
				sizeDelta = rect.sizeDelta;
			}
		}
	}
}

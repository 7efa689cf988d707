// Stand-in for the Unity engine: a controller that swaps clips of another, only the members the game calls.
using System.Collections.Generic;

namespace UnityEngine {
	public class AnimatorOverrideController : RuntimeAnimatorController {
		private Dictionary<string, AnimationClip> myClips = new Dictionary<string, AnimationClip>();

		public RuntimeAnimatorController runtimeAnimatorController { get; set; }

		// The clip set for the named clip of the controller, null when none is set.
		public AnimationClip this[string name] {
			get {
				AnimationClip clip;
				myClips.TryGetValue(name, out clip);
				return clip;
			}
			set { myClips[name] = value; }
		}

		// Each set clip, keyed by a clip of the name it replaces.
		public void GetOverrides(List<KeyValuePair<AnimationClip, AnimationClip>> overrides) {
			overrides.Clear();
			foreach (KeyValuePair<string, AnimationClip> pair in myClips) {
				overrides.Add(new KeyValuePair<AnimationClip, AnimationClip>(new AnimationClip { name = pair.Key }, pair.Value));
			}
		}

		public void ApplyOverrides(IList<KeyValuePair<AnimationClip, AnimationClip>> overrides) {
			foreach (KeyValuePair<AnimationClip, AnimationClip> pair in overrides) {
				this[pair.Key.name] = pair.Value;
			}
		}
	}
}

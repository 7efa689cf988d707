// Stand-in for the Unity engine: a component that can be enabled and disabled, only the members the game calls.
namespace UnityEngine {
	public class Behaviour : Component {
		private bool myEnabled = true;

		public bool enabled {
			get { return myEnabled; }
			set {
				if (myEnabled == value) {
					return;
				}
				myEnabled = value;
				onEnabledChanged();
			}
		}

		public bool isActiveAndEnabled {
			get { return myEnabled && myGameObject.activeInHierarchy; }
		}

		internal virtual void onEnabledChanged() {
		}
	}
}

// Stand-in for the Unity engine: the sound asset, only the members the game calls. There is no sound
// data, only a name and a length; Resources makes clips.
namespace UnityEngine {
	public enum AudioDataLoadState {
		Loading = 1,
		Loaded = 2
	}

	public sealed class AudioClip : Object {
		internal AudioClip(string name, float length) {
			this.name = name;
			this.length = length;
		}

		// Seconds.
		public float length { get; private set; }

		public AudioDataLoadState loadState {
			get { return AudioDataLoadState.Loaded; }
		}
	}
}

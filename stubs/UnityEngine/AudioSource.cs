// Stand-in for the Unity engine: the sound player, only the members the game calls. Nothing is heard:
// it holds what plays and keeps the play time on the real-time clock, stopped while the listener is
// paused unless the source ignores that.
using UnityEngine.Audio;

namespace UnityEngine {
	public sealed class AudioSource : Behaviour {
		private bool myPlaying;
		// Play time at the start of the clock and the clocks read then.
		private float myTimeAtStart;
		private float myRealAtStart;
		private float myPausedAtStart;

		public AudioClip clip { get; set; }

		public float volume { get; set; } = 1f;

		public bool loop { get; set; }

		public bool mute { get; set; }

		public bool playOnAwake { get; set; } = true;

		public int priority { get; set; } = 128;

		public bool ignoreListenerPause { get; set; }

		public AudioMixerGroup outputAudioMixerGroup { get; set; }

		private float elapsed {
			get {
				float paused = ignoreListenerPause ? 0f : AudioListener.pausedTime - myPausedAtStart;
				return Time.realtimeSinceStartup - myRealAtStart - paused;
			}
		}

		// Seconds into the clip.
		public float time {
			get {
				if (!myPlaying || clip == null) {
					return myTimeAtStart;
				}
				float t = myTimeAtStart + elapsed;
				if (loop && clip.length > 0f) {
					return t % clip.length;
				}
				return t < clip.length ? t : 0f;
			}
			set {
				myTimeAtStart = value;
				startClock();
			}
		}

		public bool isPlaying {
			get {
				if (!myPlaying || clip == null) {
					return false;
				}
				if (!ignoreListenerPause && AudioListener.pause) {
					return false;
				}
				return loop || myTimeAtStart + elapsed < clip.length;
			}
		}

		public void Play() {
			myPlaying = true;
			myTimeAtStart = 0f;
			startClock();
		}

		private void startClock() {
			myRealAtStart = Time.realtimeSinceStartup;
			myPausedAtStart = AudioListener.pausedTime;
		}
	}
}

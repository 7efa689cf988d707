// Stand-in for the GAF flash-clip plug-in: the clip player. Nothing is drawn; it keeps the current
// sequence and frame, and while playing steps one frame per 1/fps seconds of Time.deltaTime, back to the
// sequence start after its end when it loops, or stopping there when it does not.
using UnityEngine;

namespace GAF.Core {
	public class GAFMovieClip : MonoBehaviour {
		public GAFAnimationAsset asset = new GAFAnimationAsset();
		public bool loop = true;

		private GAFSequence myCurrentSequence;
		private uint myFrame = 1;
		private bool myIsPlaying;
		private float myFrameTime;

		// The first sequence of the asset until another is set; a one-frame "Default" when it has none.
		public GAFSequence currentSequence {
			get {
				if (myCurrentSequence == null) {
					myCurrentSequence = asset.sequences.Count > 0 ? asset.sequences[0] : new GAFSequence("Default", 1, 1);
				}
				return myCurrentSequence;
			}
		}

		// uint.MaxValue for an unknown name.
		public uint sequenceNameToIndex(string name) {
			for (int i = 0; i < asset.sequences.Count; i++) {
				if (asset.sequences[i].name == name) {
					return (uint)i;
				}
			}
			return uint.MaxValue;
		}

		// An unknown name leaves the current sequence as it is.
		public void setSequence(string sequenceName, bool autoPlay) {
			uint index = sequenceNameToIndex(sequenceName);
			if (index == uint.MaxValue) {
				return;
			}
			myCurrentSequence = asset.sequences[(int)index];
			myFrame = myCurrentSequence.startFrame;
			myFrameTime = 0f;
			myIsPlaying = autoPlay;
		}

		// Seconds that the current sequence lasts.
		public float duration() {
			return (currentSequence.endFrame - currentSequence.startFrame + 1) / asset.fps;
		}

		// The frame is kept within the current sequence.
		public void gotoAndStop(uint frameNumber) {
			GAFSequence sequence = currentSequence;
			if (frameNumber < sequence.startFrame) {
				frameNumber = sequence.startFrame;
			} else if (frameNumber > sequence.endFrame) {
				frameNumber = sequence.endFrame;
			}
			myFrame = frameNumber;
			myFrameTime = 0f;
			myIsPlaying = false;
		}

		public void play() {
			myIsPlaying = true;
		}

		public void pause() {
			myIsPlaying = false;
		}

		private void Update() {
			if (!myIsPlaying) {
				return;
			}
			GAFSequence sequence = currentSequence;
			float frameLength = 1f / asset.fps;
			myFrameTime += Time.deltaTime;
			while (myIsPlaying && myFrameTime >= frameLength) {
				myFrameTime -= frameLength;
				if (myFrame < sequence.endFrame) {
					myFrame++;
				} else if (loop) {
					myFrame = sequence.startFrame;
				} else {
					myIsPlaying = false;
				}
			}
		}
	}
}

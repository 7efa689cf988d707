/*
 * Drives an existing GAFMovieClip without owning a GameObject. It selects sequences and, in
 * playAndStop, steps frames through jobs on Core.jobProcessor, cancelling any earlier stepping
 * first. Whenever stepping lands on the sequence end frame it calls the optional callback and
 * fires a LastFrame ActionEvent on Core.eventRouter. With instantEnd the clip is not rewound, and
 * a single job run jumps straight to the end frame.
 */
using GAF.Core;
using ni.async;
using ni.game.gameresources.events;
using ni.resources;
using ni.utils.debug;
using UnityEngine;

namespace ni.game.based.flash
{
	public class FlashMovieClipHolder
	{
		public delegate void SequenceEndEvent();

		private string            myResPath;
		private string            mySequence;

		private GAFMovieClip      myClip;

		private FunctionJob myFrameChanger;

		public FlashMovieClipHolder(GAFMovieClip clip = null)
		{
			myClip = clip;
		}

		public void setGAFClip(GAFMovieClip clip)
		{
			myClip = clip;
		}

		public void playAndStop(string sequenceName, uint timeToPlayInMillisec, SequenceEndEvent evt = null, bool instantEnd = false)
		{
			if (timeToPlayInMillisec == 0) {
				// Move to end
				timeToPlayInMillisec = (uint)(myClip.duration() * 1000);
			}
			setSequence(sequenceName);
			cancelAnimationChanger();
			if (!instantEnd) {
				myClip.gotoAndStop(myClip.currentSequence.startFrame);
			}
			// Guards against unsigned wrap-around: when end is not above start, including an end
			// of 0 from a null or inactive clip, no job is queued.
			uint framesCount = getSequenceEndFrame() > getSequenceStartFrame() ? getSequenceEndFrame() - getSequenceStartFrame() : 0;
			if (framesCount == 0) {
				return;
			}
			// The tick is worked out from the full play time even with instantEnd, so the lone
			// jump uses the same interval as one normal step.
			uint tick = timeToPlayInMillisec / framesCount;
			uint frame = getSequenceStartFrame();
			myFrameChanger = Core.jobProcessor.queueJob((int)tick, delegate {
				frame += 1;
				if (instantEnd) {
					frame = getSequenceEndFrame();
				}
				if (myClip != null) {
					myClip.gotoAndStop(frame);
				} else {
					Guard.NullLocalVariable(myClip, "myClip");
				}
				if (evt != null && frame == getSequenceEndFrame()) {
					evt();
				}
				// LastFrame is fired on every arrival at the end frame, whether or not evt is set.
				if (frame == getSequenceEndFrame()) {
					Core.eventRouter.fireEvent(new ActionEvent("LastFrame"));
				}
			}, "FrameChanger: " + sequenceName, true, instantEnd ? 1 : (int)framesCount);
		}

		public int getSequenceIndex(string sequence)
		{
			return (int)myClip.sequenceNameToIndex(sequence);
		}

		public GAFMovieClip getGAFClip()
		{
			return myClip;
		}

		public string getSequence()
		{
			return mySequence;
		}

		//---
		public void setSequence(string name)
		{
			mySequence = name;
			myClip.setSequence(name, true);
		}

		public System.Collections.Generic.List<string> getSequences()
		{
			return myClip.asset.getSequenceIDs(0);
		}

		public uint getSequenceStartFrame()
		{
			return myClip.currentSequence.startFrame;
		}

		public uint getSequenceEndFrame()
		{
			if (myClip == null) {
				return 0;
			}
			// An inactive clip reports 0, which playAndStop treats as nothing to play.
			if (!myClip.gameObject.activeSelf) {
				return 0;
			}
			return myClip.currentSequence.endFrame;
		}

		public uint getSequenceFramesCount()
		{
			return myClip.currentSequence.endFrame - myClip.currentSequence.startFrame + 1;
		}

		public void gotoLastFrame()
		{
			myClip.gotoAndStop(myClip.currentSequence.endFrame);
		}

		//-----------------------------------------------------
		public void cancelAnimationChanger()
		{
			if (myFrameChanger != null) {
				Core.jobProcessor.cancelJob(myFrameChanger);
				myFrameChanger = null;
			}
		}
	} //end of class
}

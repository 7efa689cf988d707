/*
 * Wraps a GAF movie clip inside a DisplayObject: setFromResource instantiates the clip prefab from
 * a resource path, scales it down and adds it as a child, and setSequence picks the named sequence
 * that later frame calls work on. playAndStop steps through that sequence one frame per run of a
 * queued job, on the gameplay or the general job processor chosen by setGameplayTiming, and
 * cancels any earlier stepping first. The resource path and sequence name round-trip through
 * serialize and unSerialize, and destroying the object cancels a pending frame job.
 */
using GAF.Core;
using ni.async;
using ni.resources;
using ni.serialization;
using ni.utils.debug;
using UnityEngine;

namespace ni.game.based.flash
{
	public class FlashMovieClip : DisplayObject
	{
		public delegate void SequenceEndEvent();

		private string myResPath;
		private string mySequence;

		private GameObject        myGAFObject;
		private GAFMovieClip      myClip;

		private JobProcessor myJobProcessor;

		private FunctionJob myFrameChanger;
		/// <summary>
		/// Processor the current frame job was queued on, kept apart from myJobProcessor so
		/// cancellation reaches the right processor after setGameplayTiming switches them.
		/// </summary>
		private JobProcessor myFrameChangerProcessor;
		private bool myIsGameplayTiming = true;

		public FlashMovieClip()
		{
		}

		/// <summary>
		/// This also resets the processor to the gameplay one, so setGameplayTiming(false) has to
		/// come after this call to take effect.
		/// </summary>
		public void setGAFClip(GAFMovieClip clip)
		{
			myClip = clip;
			myJobProcessor = Core.gameplayProcessor;
		}

		public void setGameplayTiming(bool isGameplayTiming)
		{
			myIsGameplayTiming = isGameplayTiming;
			if (myIsGameplayTiming) {
				myJobProcessor = Core.gameplayProcessor;
			} else {
				myJobProcessor = Core.jobProcessor;
			}
		}

		public void playAndStop(string sequenceName, uint timeToPlayInMillisec, SequenceEndEvent evt = null)
		{
			if (timeToPlayInMillisec == 0) {
				// Move to end
				timeToPlayInMillisec = (uint)(myClip.duration() * 1000);
			}
			setSequence(sequenceName);
			cancelAnimationChanger();
			myClip.gotoAndStop(getSequenceStartFrame());
			// Counts steps, not frames: start 10 and end 20 give 10 steps, so 1000 ms yields a
			// tick of 100, and by integer division 1000 ms over 3 steps gives 333. A one-frame
			// sequence gives 0 steps, so the clip stays parked on its start frame and no job is
			// queued.
			uint framesCount = getSequenceEndFrame() - getSequenceStartFrame();
			if (framesCount == 0) {
				return;
			}
			uint tick = timeToPlayInMillisec / framesCount;
			uint frame = getSequenceStartFrame();
			myFrameChangerProcessor = myJobProcessor;
			// Each run of the job advances one frame from the start frame, and evt fires only when
			// the frame reaches the end frame, which is the tenth run for frames 10 to 20.
			myFrameChanger = myJobProcessor.queueJob((int)tick, delegate {
				frame += 1;
				myClip.gotoAndStop(frame);
				if (evt != null && frame == getSequenceEndFrame()) {
					evt();
				}
			}, "FrameChanger: " + sequenceName, true, (int)framesCount);
		}

		public int getSequenceIndex(string sequence)
		{
			return (int)myClip.sequenceNameToIndex(sequence);
		}

		public void setFromResource(Resource<GameObject> resource)
		{
			GameObject go = resource.resObject;
			Guard.NullLocalVariable(go, "go");
			// The component is taken from an instantiated copy, so the resource's own GameObject
			// is left untouched.
			myGAFObject = Object.Instantiate(go);
			myGAFObject.gameObject.name = "GAFMovieClip";

			myClip = myGAFObject.GetComponent<GAFMovieClip>();
			addChild(myGAFObject);

			myGAFObject.transform.localScale = new Vector3(0.01f, 0.01f, 0.01f);

			myJobProcessor = Core.gameplayProcessor;
		}

		public void setFromResource(string resPath)
		{
			// Any earlier instance is destroyed first so repeated loads do not leave stale clips
			// under this object.
			if (myGAFObject != null) {
				Object.Destroy(myGAFObject);
				myGAFObject = null;
				myClip = null;
			}

			// Stored only so that serialize can write it back as resPath.
			myResPath = resPath;
			Resource<GameObject> go = Core.resourceManager.getResource<GameObject>(resPath);
			setFromResource(go);
		}

		public GAFMovieClip getGAFClip()
		{
			return myClip;
		}

		public string getCurrentSequence()
		{
			return mySequence;
		}

		//---
		public void setSequence(string name)
		{
			// The name is stored even when there is no clip, so getCurrentSequence still reports
			// it although nothing was applied.
			mySequence = name;
			if (myClip != null) {
				myClip.setSequence(name, true);
			} else {
				Guard.NullLocalVariable(myClip, "myClip");
			}
		}

		public System.Collections.Generic.List<string> getSequences()
		{
			if (myClip != null) {
				return myClip.asset.getSequenceIDs(0);
			}
			Guard.NullLocalVariable(myClip, "myClip");
			return new System.Collections.Generic.List<string>();
		}

		public uint getSequenceStartFrame()
		{
			if (myClip != null) {
				return myClip.currentSequence.startFrame;
			}
			Guard.NullLocalVariable(myClip, "myClip");
			return 0;
		}

		public uint getSequenceEndFrame()
		{
			if (myClip != null) {
				return myClip.currentSequence.endFrame;
			}
			Guard.NullLocalVariable(myClip, "myClip");
			return 0;
		}

		public uint getSequenceFramesCount()
		{
			// Inclusive count, one more than the step count playAndStop uses: frames 10 to 20 give
			// 11.
			return getSequenceEndFrame() - getSequenceStartFrame() + 1;
		}

		public void gotoLastFrame()
		{
			myClip.gotoAndStop(myClip.currentSequence.endFrame);
		}

		public GameObject getGAFGameObject()
		{
			return myGAFObject;
		}

		//-----------------------------------------------------
		#region ISerializable
		public override void serialize(JsonSerializer serializer)
		{
			serializer.add("class", GetType().ToString());
			serializer.add("resPath", myResPath);
			serializer.add("sequence", mySequence);

			serializeTransformData(serializer);
			serializeFeatures(serializer);
			serializeUserData(serializer);
		}

		public override void unSerialize(JsonSerializer serializer)
		{
			// The resource loads before setSequence because setSequence needs the clip that
			// loading creates.
			setFromResource(serializer.getString("resPath", string.Empty));
			setSequence(serializer.getString("sequence", string.Empty));

			unSerializeTransformData(serializer);
			unSerializeFeatures(serializer);
			unSerializeUserData(serializer);

			gameObject.name = serializer.getString("name", string.Empty);
			if (gameObject.name == "BaseObject") {
				gameObject.name = "FlashMovieClip";
			}
		}
		#endregion
		//-----------------------------------------------------
		#region BaseObject methods
		private void cancelAnimationChanger()
		{
			if (myFrameChanger != null) {
				myFrameChangerProcessor.cancelJob(myFrameChanger);
				myFrameChanger = null;
			}
		}

		protected override void onDestroyEvent()
		{
			// The frame job is cancelled before the base teardown so it is not left stepping a
			// clip that is being destroyed.
			cancelAnimationChanger();
			base.onDestroyEvent();
		}
		#endregion
		//-----------------------------------------------------
	} //end of class
}

/*
 * Adds two manuscript commands that place GAF animations. init registers one factory instance of
 * each with Manuscript, and the static flag makes later calls return early. CreateGAFObject builds
 * a PrefabObject from a path, then positions and scales its GAFMovieClip and starts a sequence.
 * SetupGAFObject looks up an existing object by name and replays a sequence on it, jumping to the
 * end. Both read name, sequence and play time from JSON, treat a play time of -1 as free play, and
 * destroy their PrefabObject in clear.
 */
using GAF.Core;
using ni.game.based;
using ni.game.based.flash;
using ni.manuscript.expressions;
using ni.serialization;
using UnityEngine;
using ni.core;

namespace ni.manuscript
{
	public static class GAFManuscriptExtension
	{
		private static bool inited = false;

		public static void init()
		{
			if (inited) {
				return;
			}
			inited = true;

			Manuscript.addFactoryClass(new CreateGAFObject());
			Manuscript.addFactoryClass(new SetupGAFObject());
		}
		//-----------------------------------------------------
	} //end of class

	public class CreateGAFObject : BinaryFunctionExpression
	{
		private PrefabObject myGAFPrefab;

		private string myName;
		private string myPath;
		private string mySequence;
		private int myPlayTime;
		private float myX; 
		private float myY;
		private float myZ;
		/// <summary>
		/// Not serialized; it is derived during unSerialize from the low-FPS flag and the path.
		/// </summary>
		private bool myPatchLowFPS;

		public CreateGAFObject() : base("createGAFObject")
		{
		}

		public override IManuscriptExpression create()
		{
			return new CreateGAFObject();
		}

		public override void serialize(JsonSerializer serializer)
		{
			base.serialize(serializer);
			// Empty strings are left out while playtime and the coordinates are always written,
			// and unSerialize restores any missing text as empty.
			if (!string.IsNullOrEmpty(myName)) {
				serializer.add("name", myName);
			}
			if (!string.IsNullOrEmpty(myPath)) {
				serializer.add("path", myPath);
			}
			if (!string.IsNullOrEmpty(mySequence)) {
				serializer.add("sequence", mySequence);
			}
			serializer.add("playtime", myPlayTime);
			serializer.add("x", myX);
			serializer.add("y", myY);
			serializer.add("z", myZ);
		}

		public override void unSerialize(JsonSerializer serializer)
		{
			myName = serializer.getString("name", string.Empty);
			myPath = serializer.getString("path", string.Empty);
			mySequence = serializer.getString("sequence", string.Empty);
			myPlayTime = serializer.getInt("playtime", 0);
			myX = serializer.getFloat("x", 0);
			myY = serializer.getFloat("y", 0);
			myZ = serializer.getFloat("z", 0);
			// Base fields are read after this command's own fields, and the low-FPS check below
			// needs myPath to be set already.
			base.unSerialize(serializer);

			// Only paths containing Prefabs/Comics/Backs are affected once low FPS has been
			// detected, and those clips are shown frozen instead of animated.
			if (BaseBootManager.LowFPSDetected && myPath.Contains("Prefabs/Comics/Backs")) {
				myPatchLowFPS = true;
			}
		}

		public override bool execute(Manuscript script, float deltaTime)
		{
			// Each execute creates a new PrefabObject and overwrites myGAFPrefab, so clear
			// destroys only the latest one.
			myGAFPrefab = BaseObject.createObject<PrefabObject>(null, true);
			myGAFPrefab.myResPath = myPath;
			myGAFPrefab.createPrefab();
			GAFMovieClip clip = myGAFPrefab.getPrefabInstance<GAFMovieClip>();
			myGAFPrefab.name = myName;
			
			clip.transform.localPosition = new Vector3(myX, myY, myZ);
			// Same 0.01 scale that FlashMovieClip applies to clips it loads.
			clip.transform.localScale = new Vector3(0.01f, 0.01f, 0.01f);
			FlashMovieClipHolder gafClip = new FlashMovieClipHolder(clip);
			// aka Patch For Low FPS Devices
			if (myPatchLowFPS) {
				gafClip.setSequence(mySequence);
				// Jumps to a fixed frame and stops there, with no frame job queued.
				gafClip.getGAFClip().gotoAndStop(1000);
			} else {
				if (myPlayTime == -1) {
					// play
					gafClip.setSequence(mySequence);
					gafClip.getGAFClip().play();

				} else {
					// A play time of 0 makes playAndStop use the clip's whole duration; any other
					// value is spread over the steps of the sequence.
					gafClip.playAndStop(mySequence, (uint)myPlayTime, null, false);
				}
			}
			// Always returns true, whichever branch ran.
			return true;
		}

		public override void clear()
		{
			base.clear();
			if (myGAFPrefab != null) {
				myGAFPrefab.destroy();
			}
			myGAFPrefab = null;
		}
	} //end of class

	public class SetupGAFObject : BinaryFunctionExpression
	{
		private PrefabObject myGAFPrefab;

		private string myName;
		private string mySequence;
		private int myPlayTime;

		public SetupGAFObject() : base("setupGAFObject")
		{
		}

		public override IManuscriptExpression create()
		{
			return new SetupGAFObject();
		}

		public override void serialize(JsonSerializer serializer)
		{
			base.serialize(serializer);
			if (!string.IsNullOrEmpty(myName)) {
				serializer.add("name", myName);
			}
			if (!string.IsNullOrEmpty(mySequence)) {
				serializer.add("sequence", mySequence);
			}
			serializer.add("playtime", myPlayTime);
		}

		public override void unSerialize(JsonSerializer serializer)
		{
			myName = serializer.getString("name", string.Empty);
			mySequence = serializer.getString("sequence", string.Empty);
			myPlayTime = serializer.getInt("playtime", 0);
			base.unSerialize(serializer);
		}

		public override bool execute(Manuscript script, float deltaTime)
		{
			// An absent or inactive GameObject of this name skips the command; a found one needs a
			// PrefabObject.
			GameObject found = GameObject.Find(myName);
			if (found == null) {
				return true;
			}
			myGAFPrefab = found.GetComponent<PrefabObject>();

			GAFMovieClip clip = myGAFPrefab.getPrefabInstance<GAFMovieClip>();
			myGAFPrefab.name = myName;
			FlashMovieClipHolder gafClip = new FlashMovieClipHolder(clip);

			if (myPlayTime == -1) {
				// play
				gafClip.setSequence(mySequence);
				gafClip.getGAFClip().play();
			} else {
				// With instantEnd the frames are not rewound first, and the single job run jumps
				// to the end frame.
				gafClip.playAndStop(mySequence, (uint)myPlayTime, null, true);
			}
			return true;
		}

		public override void clear()
		{
			base.clear();
			if (myGAFPrefab != null) {
				// This destroys the object found by name, which this command did not create.
				myGAFPrefab.destroy();
			}
			myGAFPrefab = null;
		}
	}
}

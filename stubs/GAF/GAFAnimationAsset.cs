// Stand-in for the GAF flash-clip plug-in: the data of a converted flash clip, here only its frame rate
// and its sequences (there are no images). Prefabs set them.
using System.Collections.Generic;

namespace GAF.Core {
	public class GAFAnimationAsset {
		public float fps = 30f;
		public List<GAFSequence> sequences = new List<GAFSequence>();

		// There is a single timeline, so its id does not matter.
		public List<string> getSequenceIDs(int timelineID) {
			List<string> ids = new List<string>();
			foreach (GAFSequence sequence in sequences) {
				ids.Add(sequence.name);
			}
			return ids;
		}
	}
}

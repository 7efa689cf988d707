// Stand-in for the GAF flash-clip plug-in: a named run of frames of a clip's timeline.
namespace GAF.Core {
	public class GAFSequence {
		public string name;
		// Frames count from 1; the run holds both ends.
		public uint startFrame;
		public uint endFrame;

		public GAFSequence() {
		}

		public GAFSequence(string name, uint startFrame, uint endFrame) {
			this.name = name;
			this.startFrame = startFrame;
			this.endFrame = endFrame;
		}
	}
}

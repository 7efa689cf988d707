// Stand-in for the Unity engine: the monitor, only the members the game calls. The player sets its size
// (EngineLoop).
namespace UnityEngine {
	public class Display {
		private static Display myMain = new Display();

		internal int myWidth = 1920;
		internal int myHeight = 1080;

		public static Display main {
			get { return myMain; }
		}

		public int systemWidth {
			get { return myWidth; }
		}

		public int systemHeight {
			get { return myHeight; }
		}
	}
}

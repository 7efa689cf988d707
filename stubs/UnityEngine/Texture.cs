// Stand-in for the Unity engine: the texture base, only the members the game calls.
namespace UnityEngine {
	public class Texture : Object {
		private int myWidth;
		private int myHeight;

		public virtual int width {
			get { return myWidth; }
			set { myWidth = value; }
		}

		public virtual int height {
			get { return myHeight; }
			set { myHeight = value; }
		}
	}
}

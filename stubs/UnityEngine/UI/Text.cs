// Stand-in for the Unity engine: the UI text, only the members the game calls. Nothing is drawn; it holds
// its text and style.
namespace UnityEngine.UI {
	public class Text : MaskableGraphic {
		private string myText = string.Empty;

		public virtual string text {
			get { return myText; }
			set { myText = value ?? string.Empty; }
		}

		public Font font { get; set; }

		public int fontSize { get; set; } = 14;

		public FontStyle fontStyle { get; set; }
	}
}

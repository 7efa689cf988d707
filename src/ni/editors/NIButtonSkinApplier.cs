using ni.game.based.ui;

namespace ni.editors {
    // позволяет вызывать apply у объекта в виде кнопки, применяя скин к кнопке.
	[System.Serializable]
	public class NIButtonSkinApplier {
		private NIButton myButton;

		public NIButtonSkinApplier(NIButton button) {
			myButton = button;
		}

		/// <summary>
		/// A skin value "blue" loads sprites from "Textures/ui/buttons/blue".
		/// </summary>
		public void apply() {
            myButton.setSprites("Textures/ui/buttons/" + myButton.Skin.value);
		}
	}
}

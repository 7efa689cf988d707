/*
 * Displays localized text through a Unity TextMesh with a named font style and optional word
 * wrapping to a width. It saves and loads the text, style, anchor, alignment and wrap width as
 * JSON. setText localizes the text line by line through Core.locale, fills a {} placeholder and
 * calls fitToWidth, which writes the result to the TextMesh and wraps it. Loading applies the font
 * style before the text, because wrapping measures characters with the TextMesh font and size.
 */
using System;
using UnityEngine;
using UnityEngine.Rendering;
using ni.algo.data;
using ni.fonts;
using ni.serialization;

namespace ni.game.based.text {
	public class TextObject : DisplayObject {

		public TextAnchor myAnchor;

		public TextAlignment myAlignment;

		/// <summary>
		/// Wrap width; 0 or less turns wrapping off and is left out of the saved JSON.
		/// </summary>
		public int myFitToWidth;

		private NIFontStyle myFontStyle;

		private TextMesh myTextMesh;

		private MeshRenderer myRenderer;

		public string myText = string.Empty;

		public string myOldText = string.Empty;

		public string myOldValue = string.Empty;

		public DropDownList FontStyle = new DropDownList("FontStyleEnum");

		private string myOldFontStyle = string.Empty;

		public TextObject() : base () {
		}

		public Bounds getBounds() {
			return myRenderer.bounds;
		}

		protected override void onCreated() {
		}

		public override void serialize(JsonSerializer serializer) {
			base.serialize(serializer);
			serializer.add("text", myText);
			serializer.add("fontStyle", FontStyle.value);
			serializer.add("anchor", SerializerHelper.stringFromTextAnchor(myAnchor));
			serializer.add("alignment", SerializerHelper.stringFromTextAlignment(myAlignment));
			if (myFitToWidth > 0) {
				serializer.add("fitToWidth", myFitToWidth);
			}
		}

		protected override void _unSerializeImpl(JsonSerializer serializer, bool callOnCreate) {
			base._unSerializeImpl(serializer, false);
			myText = serializer.getString("text", string.Empty);
			FontStyle.value = serializer.getString("fontStyle", string.Empty);
			myAnchor = SerializerHelper.textAnchorFromString(serializer.getString("anchor", string.Empty));
			myAlignment = SerializerHelper.textAlignmentFromString(serializer.getString("alignment", string.Empty));
			myFitToWidth = serializer.getInt("fitToWidth", 0);
			setFontStyle(FontStyle.value);
			setText(myText);
			if (callOnCreate) onCreated();
		}

		private TextMesh getTextMesh() {
			myTextMesh = gameObject.GetOrCreate<TextMesh>();
			return myTextMesh;
		}

		public string getText() {
			return getTextMesh().text;
		}

		public void setText(string text, string value = "") {
			// Repeated calls with the same text and value do nothing; setTextAsIs sets myOldText
			// to null so the next setText always runs.
			if (text == myOldText && value == myOldValue) return;
			myOldText = text;
			myOldValue = value;
			// A literal backslash-n in the input becomes a real line break, and each line is
			// localized on its own.
			myText = text.Replace("\\n", "\n");
			string[] lines = myText.Split('\n');
			myText = string.Empty;
			for (int i = 0; i < lines.Length; i++) {
				string line = lines[i];
				myText += Core.locale.get(line);
				if (i < lines.Length - 1) {
					myText += "\n";
				}
			}
			if (!string.IsNullOrEmpty(value)) {
				myText = myText.Replace("{}", value);
			}
			fitToWidth(myFitToWidth);
		}

		public void setTextAsIs(string text) {
			myOldText = null;
			myText = text.Replace("\\n", "\n");
			fitToWidth(myFitToWidth);
		}

		public void fitToWidth(float wantedWidth) {
			getTextMesh().text = myText;
			// For example, a fit width of 100 wraps lines at 200 advance units.
			wantedWidth *= 2;
			if (wantedWidth <= 0) return;
			string[] lines = myText.Split('\n');
			myText = string.Empty;
			for (int i = 0; i < lines.Length; i++) {
				string line = lines[i];
				myText += wrapLine(line, wantedWidth);
				if (i < lines.Length - 1) {
					myText += "\n";
				}
			}
			getTextMesh().text = myText.Replace("\\n", "\n");
		}

		/// <summary>
		/// Splits at spaces, and each later word carries its leading space. A word that would bring
		/// the line to the width or beyond has that space turned into a newline, so an overlong
		/// first word stays unbroken.
		/// </summary>
		private string wrapLine(string line, float width) {
			if (width == 0 || line.Length == 0) return line;
			TextMesh textMesh = getTextMesh();
			char[] chars = line.ToCharArray();
			float charWidth = 0;
			float wordWidth = 0;
			float lineWidth = 0;
			string word = string.Empty;
			string result = string.Empty;
			for (int i = 0; i < chars.Length; i++) {
				char c = chars[i];
				CharacterInfo info;
				if (textMesh.font.GetCharacterInfo(c, out info, textMesh.fontSize, textMesh.fontStyle)) {
					// Characters the font cannot report keep the previous character's width.
					charWidth = info.advance;
				}
				if (c == ' ' || i == chars.Length - 1) {
					if (c != ' ') {
						word += c.ToString();
						wordWidth += charWidth;
					}
					if (lineWidth + wordWidth < width) {
						lineWidth += wordWidth;
						result += word;
					} else {
						lineWidth = wordWidth;
						result += word.Replace(" ", "\n");
					}
					word = string.Empty;
					wordWidth = 0;
				}
				word += c.ToString();
				wordWidth += charWidth;
			}
			return result;
		}

		/// <summary>
		/// The font style is looked up when its name changes or none is held yet. The style must
		/// resolve, because its font is used without a null check.
		/// </summary>
		public void setFontStyle(string fontStyle) {
			FontStyle.value = fontStyle;
			if (fontStyle != myOldFontStyle || myFontStyle == null) {
				myOldFontStyle = fontStyle;
				myFontStyle = Core.fontStyles.getFontStyle(fontStyle);
			}
			getTextMesh().font = myFontStyle.myFont;
			myRenderer = myTextMesh.GetComponent<MeshRenderer>();
			myRenderer.shadowCastingMode = ShadowCastingMode.Off;
			myRenderer.lightProbeUsage = LightProbeUsage.Off;
			myRenderer.reflectionProbeUsage = ReflectionProbeUsage.Off;
			myRenderer.receiveShadows = false;
			myRenderer.sharedMaterial = myFontStyle.myFont.material;
			// The font size is twice the style size and the scale below is 0.05, giving 0.1 world
			// units per step of style size.
			myTextMesh.fontSize = myFontStyle.mySize * 2;
			setTextColor(myFontStyle.myColor);
			transform.localScale = new Vector3(0.05f, 0.05f, 1);
			myTextMesh.anchor = myAnchor;
			myTextMesh.alignment = myAlignment;
			myTextMesh.fontStyle = myFontStyle.myFontStyle;
			// Only an object still carrying Unity's default name is renamed, using the text it
			// holds at this moment.
			if (gameObject.name == "GameObject") {
				gameObject.name = "TEXT: " + myText;
			}
		}

		public void setTextColor(Color color) {
			getTextMesh().color = color;
		}

		public Color getTextColor() {
			return getTextMesh().color;
		}

		/// <summary>
		/// Reapplies style, then text, then wrapping; fitToWidth is called again directly because
		/// setText skips unchanged text.
		/// </summary>
		protected override void onApplyModifications() {
			setFontStyle(FontStyle.value);
			setText(myText);
			fitToWidth(myFitToWidth);
		}
	}
}

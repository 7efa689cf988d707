/*
 * Builds a Unity UI InputField at runtime inside its own screen-space overlay canvas and keeps it
 * over this object's position as the game moves. onCreated creates the canvas, the field and its
 * placeholder and text children, then styles the text from the font style chosen by setFontStyle,
 * so that style must be set before onCreated runs. A job queued with a delay of 1000 later gives
 * the field keyboard focus. Each update reprojects the object's world position into canvas pixels,
 * and serialization saves the text, font style, alignment and geometry, reading the live size back
 * from the field.
 */
using ni.algo.data;
using ni.@async;
using ni.events;
using ni.fonts;
using ni.game.gameresources.events;
using ni.game.based;
using ni.ui;
using ni.serialization;
using UnityEngine;

using UnityEngine.UI;
using Text = UnityEngine.UI.Text;
using UnityEngine.EventSystems;

namespace ni.game.based.ui {
    public class InputFieldObject : DisplayObject {
        public TextAnchor myAnchor;
        public TextAlignment myAlignment;
        public int myFitToWidth;
        /// <summary>
        /// The default field size in canvas units is 160 by 30; it is used when nothing was
        /// restored.
        /// </summary>
        private float myWidth=160;
        private float myHeight=30;

        /// <summary>
        /// This must be non-null when onCreated runs, because the text component's font, color,
        /// style and size are copied from it.
        /// </summary>
        private NIFontStyle myFontStyle;
        public DropDownList FontStyle = new DropDownList("FontStyleEnum");
        public string myText = string.Empty;

        private string myOldFontStyle = string.Empty;
        private TextMesh myTextMesh;
        private InputField myInputfield;
        private GameObject myCanvas;
        /// <summary>
        /// These hold the restored local position, which onCreated applies to this transform.
        /// </summary>
        private float myX;
        private float myY;
        private Text myTextComponent;

        protected override void onCreated() {
            registerForUpdates();

            myCanvas = new GameObject();
            myCanvas.transform.parent = transform;
            Canvas canvas = myCanvas.AddComponent<Canvas>();
            // Overlay mode draws the canvas in screen pixels above the scene, which is why
            // onUpdateEvent converts world positions into pixels.
            canvas.renderMode = RenderMode.ScreenSpaceOverlay;
            myCanvas.AddComponent<CanvasScaler>();
            myCanvas.AddComponent<GraphicRaycaster>();

            GameObject inpField = new GameObject();
            inpField.name="InputField";
            myInputfield = inpField.AddComponent<InputField>();

            Image image = inpField.AddComponent<Image>();
            GameObject placeholderObject = new GameObject("Placeholder");
            GameObject textObject = new GameObject("Text");

            placeholderObject.transform.parent = inpField.transform;
            textObject.transform.parent = inpField.transform;
            // The field is parented under the canvas after its children are attached. A UI element
            // is only drawn when it has a Canvas ancestor.
            inpField.transform.parent = myCanvas.transform;

            myTextComponent = textObject.AddComponent<Text>();
            myInputfield.textComponent = myTextComponent;
            myInputfield.placeholder = placeholderObject.AddComponent<Text>();

            RectTransform rectInput = (RectTransform )myInputfield.transform;
            RectTransform rectCanvas = (RectTransform )myCanvas.transform;
            transform.localPosition = new Vector3(myX,myY,0);

            // This is the initial placement from window coordinates, offset by half the canvas
            // size. onUpdateEvent replaces it on every update.
            myInputfield.transform.position = new Vector2(getWindowX() + rectCanvas.sizeDelta.x / 2, -getWindowY() + rectCanvas.sizeDelta.y / 2);

            rectInput.sizeDelta = new Vector2(myWidth, myHeight);

            RectTransform placeholderRT = (RectTransform)placeholderObject.transform;
            placeholderRT.sizeDelta = new Vector2(myWidth,myHeight);

            RectTransform textRT = (RectTransform)textObject.transform;
            textRT.sizeDelta = new Vector2(myWidth,myHeight);

            myTextComponent.font = myFontStyle.myFont;
            myTextComponent.color = myFontStyle.myColor;
            myTextComponent.fontStyle = myFontStyle.myFontStyle;
            myTextComponent.fontSize = myFontStyle.mySize;

            // Focus is deferred through the job processor rather than set here, while the field is
            // still being built.
            Core.jobProcessor.queueJob(1000, execSetFocus, "SetFocus");

        }

        void execSetFocus()
        {
            // Selecting the field in the current EventSystem and then simulating a click on it
            // starts editing, so typed keys go into the field.
            EventSystem.current.SetSelectedGameObject(myInputfield.gameObject, null);
            myInputfield.OnPointerClick(new PointerEventData(EventSystem.current));
        }

        protected override void onUpdateEvent()
        {
            base.onUpdateEvent();
            RectTransform rectCanvas = (RectTransform)myCanvas.transform;

            // w is the world position of the top-right screen corner, multiplied by 100, so pixW
            // and pixH are screen pixels per unit of that scaled space. For example, a
            // 1920-pixel-wide screen whose corner maps to x 9.6 gives w.x 960 and pixW 2.
            Vector3 w = Camera.main.ScreenToWorldPoint(new Vector3(Screen.width, Screen.height)) * 100f;
            float pixW = Screen.width / w.x;
            float pixH = Screen.height / w.y;

            // The object's world position is scaled the same way, halved, and then shifted by half
            // the canvas size.
            myInputfield.transform.position = new Vector2(transform.position.x*100f * pixW / 2 + rectCanvas.sizeDelta.x / 2, transform.position.y*100f * pixH / 2 + rectCanvas.sizeDelta.y / 2);
        }

        void Start()
        {
        }

        public override void serialize(JsonSerializer serializer) {
            base.serialize(serializer);
            serializer.add("text", myText);
            serializer.add("fontStyle", FontStyle.value);
            serializer.add("anchor", SerializerHelper.stringFromTextAnchor(myAnchor));
            serializer.add("alignment", SerializerHelper.stringFromTextAlignment(myAlignment));

            // Size and position are read back from the live objects before writing, so changes
            // made directly to the field's RectTransform are kept.
            RectTransform rectInput = (RectTransform)myInputfield.transform;
            myX = transform.localPosition.x;
            myY = transform.localPosition.y;
            myWidth = rectInput.sizeDelta.x;
            myHeight = rectInput.sizeDelta.y;

            serializer.add("myX",myX);
            serializer.add("myY",myY);
            serializer.add("myWidth",myWidth);
            serializer.add("myHeight",myHeight);

            // fitToWidth is written only when it is positive; on read, a missing key gives 0.
            if (myFitToWidth > 0) {
                serializer.add("fitToWidth", myFitToWidth);
            }
        }

        /// <summary>
        /// The font style and geometry are restored before onCreated builds the field, and the text
        /// can only be set after that, once the InputField exists.
        /// </summary>
        protected override void _unSerializeImpl(serialization.JsonSerializer serializer, bool callOnCreate) {
            // The base restore runs without onCreated, so onCreated is called at most once, after
            // the font style below is in place.
            base._unSerializeImpl(serializer, false);
            myText = serializer.getString("text", string.Empty);
            FontStyle.value = serializer.getString("fontStyle", string.Empty);
            myAnchor = SerializerHelper.textAnchorFromString(serializer.getString("anchor", string.Empty));
            myAlignment = SerializerHelper.textAlignmentFromString(serializer.getString("alignment", string.Empty));
            myFitToWidth = serializer.getInt("fitToWidth", 0);
            myX = serializer.getFloat("myX",0);
            myY = serializer.getFloat("myY",0);
            myWidth = serializer.getFloat("myWidth", 160);
            myHeight = serializer.getFloat("myHeight",30);
            // setFontStyle fills myFontStyle, which onCreated then uses to style the text
            // component.
            setFontStyle(FontStyle.value);
            
            if (callOnCreate) {
                onCreated();
            }

            // This throws if callOnCreate was false and the field was never created, because
            // myInputfield is still null.
            setText(myText);
        }

        public string getText() {
            // This reads the Text component the field displays through, not myText.
            return myTextComponent.text;
        }

        public void setText(string text) {

            myInputfield.text = text;
        }

        public InputField getInputField()
        {
            return myInputfield;
        }

        private TextMesh getTextMesh() {
            myTextMesh = myCanvas.GetOrCreate<TextMesh>();
            return myTextMesh;
        }

        public void setCharacterLimit(int limit)
        {
            // The limit is applied straight to the live field, so onCreated must have run first.
            myInputfield.characterLimit = limit;
        }

        public int getCharacterLimit() {

            return myInputfield.characterLimit;
        }

        /// <summary>
        /// Looks up the style when the name changes or none is held yet, so repeating a name keeps
        /// the cached style.
        /// </summary>
        public void setFontStyle(string fontStyle) {
            FontStyle.value = fontStyle;
            if (fontStyle != myOldFontStyle || myFontStyle == null) {
                myOldFontStyle = fontStyle;
                myFontStyle = Core.fontStyles.getFontStyle(fontStyle);
            }
        }
    }
}

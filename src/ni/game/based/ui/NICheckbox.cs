/*
 * A checkbox built on the button base. It holds eight sprites: 0 to 3 for the unchecked states and
 * 4 to 7 for the same states checked. Every state change and every setChecked call recomputes the
 * index and shows that sprite. Each click flips the checked flag through onBeforeClick before the
 * listeners run, so they see the new value.
 */
using System.IO;
using ni.algo.data;
using ni.utils.file;
using UnityEngine;

namespace ni.game.based.ui {
    [ExecuteInEditMode]
    public class NICheckbox : NIButtonBase {
        public DropDownList CheckboxSkin = new DropDownList("CheckboxSkinEnum");

        private bool myChecked;
        [SerializeField] private Sprite[] mySprites = new Sprite[8];

        private string mySpritesPath = string.Empty;


        public override void serialize(serialization.JsonSerializer serializer) {
            base.serialize(serializer);
            serializer.add("spritesPath", mySpritesPath);
        }

        protected override void _unSerializeImpl(serialization.JsonSerializer serializer, bool callOnCreate) {
            mySpritesPath = serializer.getString("spritesPath", string.Empty);
            base._unSerializeImpl(serializer, false);
            if (callOnCreate) {
                onCreated();
            }
            setSprites(mySpritesPath);
        }

        protected int _getCurrentState() {
            // The sprite index is the state's integer value, plus 4 when the box is checked.
            var stateIndex = (int)getCurrentState();
            if (myChecked) {
                stateIndex += 4;
            }
            return stateIndex;
        }

        protected override void onBeforeClick() {
            // This runs inside the click job before the listeners, so handlers that call isChecked
            // read the new value.
            setChecked(!myChecked);
        }

        protected override void onSetState(NIButtonStates previousState, NIButtonStates currentState) {
            updateSprite();
        }

        private void updateSprite() {
            var stateIndex = _getCurrentState();
            if (mySprites[stateIndex] == null) {
                log.e("red", "NICheckbox", "Sprite '" + mySpritesPath + "_" + stateIndex + "' for state " + stateIndex + " not found in button '" + name + "'");
            }

            setSprite(mySprites[stateIndex]);
        }

        public void setChecked(bool isChecked) {
            myChecked = isChecked;
            updateSprite();
        }

        public bool isChecked() {
            return myChecked;
        }

        public void setSprites(string pathTo8StateImage) {
            mySpritesPath = pathTo8StateImage;
            myPath = pathTo8StateImage + "_0";

            for (int i = 0; i < mySprites.Length; ++i) {
                var resource = Core.resourceManager.getResource<Sprite>(pathTo8StateImage + "_" + i);
                // A missing sprite is logged and left null in its slot.
                mySprites[i] = resource.resObject;
                if (resource.resObject == null) {
                    log.e("red", "NICheckbox", "Sprite '" + pathTo8StateImage + "_" + i + "' not found in button '" + name + "'");
                }
            }

            var renderer = gameObject.GetOrCreate<SpriteRenderer>();
            // setState refreshes the sprite through onSetState only if the state changes, and the
            // setSprite call below then shows index 0 directly.
            setState(NIButtonStates.up);
            setSprite(mySprites[0]);
            registerHoverCollider(getCollider());
        }

        public static string[] getCheckboxSkinNames() {
            log.i("green", "debug", "getSkinNames");
            var directory = STDPath.AssetsResourcesCommonTexturesPath + "/ui/checkboxes/";
            string[] filenames = System.IO.Directory.GetFiles(directory, "*.png");
            for (int i = 0; i < filenames.Length; ++i) {
                filenames[i] = Path.GetFileNameWithoutExtension(filenames[i]);
            }
            return filenames;
        }

        [Button]
        public void applyCheckboxSkin() {
            // The chosen skin name becomes the base path under Textures/ui/checkboxes, matching
            // the names listed from ui/checkboxes.
            setSprites("Textures/ui/checkboxes/" + CheckboxSkin.value);
        }
    }
}

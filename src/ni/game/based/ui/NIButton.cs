/*
 * A four-state sprite button. It loads one sprite per state from the resources named path + "_0"
 * to path + "_3", and shows the sprite whose index equals the integer value of the state the base
 * class switches to. Pressing moves child TextObjects down by 0.01 and releasing moves them back;
 * myWasDown makes sure each shift happens once per press. Only the base sprite path is saved, and
 * restoring reloads the sprites after onCreated has created the skin applier.
 */
using System.IO;
using ni.algo.data;
using ni.editors;
using ni.events;
using ni.game.based.text;
using ni.serialization;
using ni.utils.file;
using UnityEngine;

namespace ni.game.based.ui {
    [ExecuteInEditMode]
    public class NIButton : NIButtonBase {
        public DropDownList Skin = new DropDownList("ButtonSkinEnum");

        /// <summary>
        /// This array is indexed by the integer value of NIButtonStates, so any state that reaches
        /// onSetState must convert to 0 through 3.
        /// </summary>
        [SerializeField] private Sprite[] mySprites = new Sprite[4];

        private string mySpritesPath = string.Empty;
        public NIButtonSkinApplier SkinApplier;
        /// <summary>
        /// This records whether the child text is currently shifted down. It is separate from the
        /// base class's own private press flag.
        /// </summary>
        private bool myWasDown;

        protected override void onCreated() {
            base.onCreated();
            SkinApplier = new NIButtonSkinApplier(this);
        }

        public override void serialize(JsonSerializer serializer) {
            base.serialize(serializer);
            serializer.add("spritesPath", mySpritesPath);
        }

        protected override void _unSerializeImpl(JsonSerializer serializer, bool callOnCreate) {
            mySpritesPath = serializer.getString("spritesPath", string.Empty);
            // onCreated runs here, at most once, before setSprites loads the images.
            base._unSerializeImpl(serializer, false);
            if (callOnCreate) {
                onCreated();
            }
            setSprites(mySpritesPath);
        }

        protected override void onSetState(NIButtonStates previousState, NIButtonStates currentState) {
            var stateIndex = (int)currentState;
            // A missing sprite is logged but still passed to setSprite.
            if (mySprites[stateIndex] == null) {
                log.e("red", "NIButton", "Sprite '" + mySpritesPath + "_" + stateIndex + "' for state " + stateIndex + " not found in button '" + name + "'");
            }

            setSprite(mySprites[stateIndex]);

            // Only the transition into down shifts the text, so repeated down states do not stack
            // offsets.
            if (!myWasDown && currentState == NIButtonStates.down) {
                myWasDown = true;
                var texts = GetComponentsInChildren<TextObject>();
                foreach (var text in texts) {
                    var pos = text.gameObject.transform.position;
                    text.gameObject.transform.position = pos.SetY(pos.y - 0.01f);
                }
            } else if (myWasDown && currentState != NIButtonStates.down) {
                myWasDown = false;
                var texts = GetComponentsInChildren<TextObject>();
                foreach (var text in texts) {
                    var pos = text.gameObject.transform.position;
                    text.gameObject.transform.SetY(pos.y + 0.01f);
                }
            }
        }

        public void setSprites(string pathTo4StateImage) {
            mySpritesPath = pathTo4StateImage;
            myPath = pathTo4StateImage + "_0";

            for (int i = 0; i < mySprites.Length; ++i) {
                var resource = Core.resourceManager.getResource<Sprite>(pathTo4StateImage + "_" + i);
                // A null resource and a resource without an object are both logged, and either
                // leaves that slot null.
                if (resource == null || resource.resObject == null) {
                    log.e("red", "NIButton", "Sprite '" + pathTo4StateImage + "_" + i + "' not found in button '" + name + "'");
                }
                mySprites[i] = resource != null ? resource.resObject : null;
            }

            var renderer = gameObject.GetOrCreate<SpriteRenderer>();
            // setState calls onSetState only when the state changes, so the setSprite call below
            // shows the idle image even when the state was already up.
            setState(NIButtonStates.up);
            setSprite(mySprites[0]);

            registerHoverCollider(getCollider());
        }

        public static string[] getSkinNames() {
            log.i("green", "debug", "getSkinNames");
            var directory = STDPath.AssetsResourcesCommonTexturesPath + "/ui/buttons/";
            string[] filenames = System.IO.Directory.GetFiles(directory, "*.png");
            for (int i = 0; i < filenames.Length; ++i) {
                filenames[i] = Path.GetFileNameWithoutExtension(filenames[i]);
            }
            return filenames;
        }

        public void applySkin() {
            // The chosen skin name becomes the base path under Textures/ui/buttons, matching the
            // names listed from ui/buttons.
            setSprites("Textures/ui/buttons/" + Skin.value);
        }
    }
}

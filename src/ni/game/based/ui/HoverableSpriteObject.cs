/*
 * Shows a sprite that swaps between two images as the pointer enters and leaves its collider.
 * setSprites loads the pair from the resources named path + "_0" and path + "_1", sizes a box
 * collider to the first image and registers it for hover; after that, onHoverEnter and
 * onHoverLeave pick index 1 or index 0. Only the base path is serialized, so restoring the object
 * reloads both sprites from that path.
 */
using System.IO;
using ni.algo.data;
using ni.fonts;
using ni.resources;
using ni.ui;
using ni.utils.file;
using UnityEngine;

namespace ni.game.based.ui {
    [ExecuteInEditMode]
    public class HoverableSpriteObject : SpriteObject {
        public DropDownList Skin = new DropDownList("HoverableSpriteObjectSkinEnum");

        private bool myIsHovered;
        /// <summary>
        /// Index 0 is the idle image and index 1 the hovered one. The length of 2 sets how many
        /// "_i" resources setSprites loads.
        /// </summary>
        [SerializeField] private Sprite[] mySprites = new Sprite[2];

        private string mySpritesPath = string.Empty;

        protected override void onCreated() {
            registerForUpdates();
        }

        public override void serialize(serialization.JsonSerializer serializer) {
            base.serialize(serializer);
            serializer.add("spritesPath", mySpritesPath);
        }

        protected override void _unSerializeImpl(serialization.JsonSerializer serializer, bool callOnCreate) {
            // The sprites are loaded before the base restore. The base is told not to run
            // onCreated, so it runs at most once, here.
            mySpritesPath = serializer.getString("spritesPath", string.Empty);
            setSprites(mySpritesPath);
            base._unSerializeImpl(serializer, false);
            if (callOnCreate) {
                onCreated();
            }
        }

        public bool isHovered() {
            return myIsHovered;
        }

        public void setSprites(string pathTo2StateImage) {
            mySpritesPath = pathTo2StateImage;
            // myPath records the idle resource; for example, "Textures/ui/hoverable_sprites/x"
            // gives "Textures/ui/hoverable_sprites/x_0".
            myPath = pathTo2StateImage + "_0";
            for (int i = 0; i < mySprites.Length; i++) {
                Resource<Sprite> resource = Core.resourceManager.getResource<Sprite>(pathTo2StateImage + "_" + i);
                mySprites[i] = resource.resObject;
                if (resource.resObject == null) {
                    log.e("red", "HoverableSpriteObject", "Sprite '" + pathTo2StateImage + "_" + i + "' not found in hoverableSpriteObject '" + name + "'");
                }
            }
            var renderer = gameObject.GetOrCreate<SpriteRenderer>();
            setCollider(gameObject.GetOrCreate<BoxCollider>());
            myIsHovered = false;
            setSprite(mySprites[0]);
            // The collider takes the width and height of the idle sprite's bounds, so the hover
            // area matches that image.
            setColliderSize(mySprites[0].bounds.size.x, mySprites[0].bounds.size.y);
            registerHoverCollider(getCollider());
        }

        public delegate void onButtonPressed(NIButton self);

        public static string[] getSkinNames() {
            log.i("green", "debug", "getSkinNames");
            var directory = STDPath.AssetsResourcesCommonTexturesPath + "/ui/hoverable_sprites/";
            // Skin names are the .png file names in ui/hoverable_sprites under
            // STDPath.AssetsResourcesCommonTexturesPath, with the extension removed; for example,
            // "ok.png" becomes "ok".
            string[] filenames = System.IO.Directory.GetFiles(directory, "*.png");
            for (int i = 0; i < filenames.Length; ++i) {
                filenames[i] = Path.GetFileNameWithoutExtension(filenames[i]);
            }
            return filenames;
        }

        protected override void onHoverEnter() {
            myIsHovered = true;
            setSprite(mySprites[1]);
        }

        protected override void onHoverLeave() {
            myIsHovered = false;
            setSprite(mySprites[0]);
        }

        [Button]
        public void applySkin() {
            // The chosen skin name becomes the base path under the Textures/ui/hoverable_sprites
            // resource folder, which setSprites then suffixes with "_0" and "_1".
            setSprites("Textures/ui/hoverable_sprites/" + Skin.value);
        }
    }
}

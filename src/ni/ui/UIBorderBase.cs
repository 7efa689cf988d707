/*
 * Loads a border layout from a fixed data file, skins its multiline with a named texture, and
 * stretches it to the camera width. loadBorder must run before sizing has any effect. Until then
 * myMultiline is null, and screen-size events are ignored.
 */
using ni.game.based;
using ni.screen;
using ni.serialization;
using ni.utils.camera;
using ni.utils.math;
using UnityEngine;

namespace ni.ui
{
    public class UIBorderBase : UIWindowBaseObject
    {
        protected Multiline myMultiline;
        /// <summary>
        /// Depth of the whole border; with -0.1 it sits in front of content at z 0.
        /// </summary>
        private float myZ = -0.1f;

        public const string PATH_BORDER = "Data/Windows/Border";

        public UIBorderBase() {}

        protected override void onCreated()
        {
            base.onCreated();
        }

        protected override void onChangeScreenSize(ChangeScreenSizeEvent evt)
        {
            setBorderPosAndSize();
        }

        public void setBorderPosAndSize()
        {
            if (myMultiline != null)
            {
                // Anchors the border's left edge to the left camera edge and raises it by half the
                // multiline height.
                gameObject.transform.localPosition = new Vector3(
                    CameraUtils.getMinX(),
                    myMultiline.getWindowHeight() / 2f,
                    myZ);

                // Part 2 is the stretchable piece and takes whatever width parts 0, 1 and 3 leave.
                // Example: minX -5 and maxX 5 give 10; with parts 0, 1 and 3 at 1, 2 and 1, part 2
                // becomes 6.
                myMultiline.setPartWidth(2, (CameraUtils.getMaxX() - CameraUtils.getMinX())
                    - myMultiline.getPartWidth(0)
                    - myMultiline.getPartWidth(1)
                    - myMultiline.getPartWidth(3));

                // The width changes only show once applied, so callers that read the window width
                // afterwards depend on this call.
                myMultiline.applyModifications();
            }
        }

        public void loadBorder(string name)
        {
            loadFromFile(PATH_BORDER);
            myMultiline = getChildByName<Multiline>("multiBorder");
            if (myMultiline != null)
            {
                myMultiline.setTexture("Textures/ui/borders/" + name);
            }
            // This hook runs even when no multiline was found; the default and the overrides guard
            // against null.
            onLoadBorder();
        }

        protected virtual void onLoadBorder()
        {
            setBorderPosAndSize();
        }
    }
}

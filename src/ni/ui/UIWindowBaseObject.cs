/*
 * Base of every window. On creation it subscribes to updates and screen-size changes. It builds
 * three depth layers (background, gridground, foreground) and rebuilds its children from
 * serialized data. It reads the window size from properties and turns it into a hover collider.
 * Showing and hiding are queued as jobs, and they add the window to or remove it from the window
 * manager under its type.
 */
using ni.@async;
using ni.events;
using ni.game.based;
using ni.game.based.ui;
using ni.screen;
using ni.serialization;
using ni.tween;
using ni.tween.ease;
using UnityEngine;

namespace ni.ui
{
    public class UIWindowBaseObject : SceneBaseObject
    {
        private BoxCollider myCollider;
        private Vector2 myWindowSize = Vector2.zero;

        /// <summary>
        /// Chooses which window-manager layer show() adds the window to; set it before calling
        /// show.
        /// </summary>
        private WindowType myWindowType = WindowType.Popup;


        public UIWindowBaseObject() {}

        public void setWindowType(WindowType windowType = WindowType.Popup)
        {
            myWindowType = windowType;
        }

        protected override void onCreated()
        {
            base.onCreated();
            registerForUpdates();
            listenEvents<ChangeScreenSizeEvent>(onChangeScreenSize);
        }

        protected virtual void onShow()
        {
        }

        protected virtual void onChangeScreenSize(ChangeScreenSizeEvent evt)
        {
        }

        public virtual void show()
        {
            // The work is deferred through the job queue, so the window becomes active and
            // registered in a later job run, not during this call. onShow therefore runs after the
            // manager has placed the window.
            Core.jobProcessor.queueJob(0, () => {
                setActive(true);
                Core.windowManager.addWindow(this, myWindowType);
                onShow();
            }, "show window");
        }

        /// <summary>
        /// Immediate variant of hide, used by the queued job. It deactivates the window and
        /// unregisters it in the same call.
        /// </summary>
        public virtual void hideNow()
        {
            setActive(false);
            Core.windowManager.removeWindow(this);
        }

        public virtual void hide()
        {
            Core.jobProcessor.queueJob(0, () => {
                hideNow();
            }, "hide window");
        }

        protected override void _unSerializeImpl(JsonSerializer serializer, bool callOnCreate)
        {
            // Existing children are removed from the last index down, because DestroyImmediate
            // removes each child at once and would shift the indices of a forward loop. This lets
            // a repeated deserialization start from an empty window.
            for (int j = transform.childCount - 1; j >= 0; j--)
            {
                var child = transform.GetChild(j);
                DestroyImmediate(child.gameObject);
            }
            
            // The three layer objects are created before base deserialization runs, so the layer
            // fields are set when their positions are assigned below.
            prepareStructure();

            // The base is told not to call onCreated. Creation is instead run at the end of this
            // method, after the size and collider exist.
            base._unSerializeImpl(serializer, false);
            // These depths replace the -10 and -20 set by prepareStructure. They equal
            // correctZOrderForLayers(0.01).
            myBackground.gameObject.transform.localPosition = new Vector3(0, 0, 0);
            myGridground.gameObject.transform.localPosition = new Vector3(0, 0, -0.1f);
            myForeground.gameObject.transform.localPosition = new Vector3(0, 0, -0.2f);

            float winSizeX = 0;
            float winSizeY = 0;

            // A missing property or unparsable text leaves the value at 0, which triggers the
            // warning below.
            if (getPropertyValue("window.size.x") != null)
            {
                float.TryParse(getPropertyValue("window.size.x").ToString(), out winSizeX);
            }

            if (getPropertyValue("window.size.y") != null)
            {
                float.TryParse(getPropertyValue("window.size.y").ToString(), out winSizeY);
            }

            if (winSizeX <= 0 || winSizeY <= 0)
            {
                log.w(
                    "yellow",
                    "core",
                    "Window \"" + name +
                    "\" has incorrect size (window.size.x: " + winSizeX + "; window.size.y: " + winSizeY + ")");
            }

            // The size is stored even when it triggered the warning. setWindowSize only skips the
            // collider when both components are zero.
            setWindowSize(new Vector2(winSizeX, winSizeY));
            if (callOnCreate)
            {
                onCreated();
            }
        }

        public void setWindowSize(Vector2 size)
        {
            // A zero size keeps any earlier collider untouched. A size with one zero component
            // still gets a collider, flat on that axis.
            myWindowSize = size;
            if (myWindowSize != Vector2.zero)
            {
                // The collider's size is set to the window size, and it is registered so that
                // hovering over the window is detected.
                myCollider = gameObject.GetOrCreate<BoxCollider>();
                myCollider.size = new Vector3(getWindowSize().x, getWindowSize().y, 0);
                registerHoverCollider(myCollider);
            }
        }

        /// <summary>
        /// A property counts as true only if it parses as a non-zero integer. "1" or "-3" give
        /// true; "0", a missing key, or text such as "true" give false.
        /// </summary>
        protected bool getBoolProperty(string key)
        {
            bool result = false;
            if (getPropertyValue(key) != null)
            {
                int intFlag = 0;
                int.TryParse(getPropertyValue(key).ToString(), out intFlag);
                result = intFlag != 0;
            }

            return result;
        }

        /// <summary>
        /// Each call adds three new children. Callers run it after clearing children or on a fresh
        /// editor object.
        /// </summary>
        private void prepareStructure()
        {
            myBackground = BaseObject.createObject<DisplayObject>();
            myBackground.name = "background";
            addChild(myBackground);
            
            myGridground = BaseObject.createObject<DisplayObject>();
            myGridground.name = "gridground";
            addChild(myGridground);
            
            myForeground = BaseObject.createObject<DisplayObject>();
            myForeground.name = "foreground";
            addChild(myForeground);
            
            myBackground.gameObject.transform.localPosition = new Vector3(0, 0, 0);
            myGridground.gameObject.transform.localPosition = new Vector3(0, 0, -10);
            myForeground.gameObject.transform.localPosition = new Vector3(0, 0, -20);
        }

        /// <summary>
        /// Scales the spacing between layers. mul 1 restores the -10 and -20 of prepareStructure,
        /// and mul 0.01 gives -0.1 and -0.2.
        /// </summary>
        public void correctZOrderForLayers(float mul)
        {
            myBackground.gameObject.transform.localPosition = new Vector3(0, 0, 0);
            myGridground.gameObject.transform.localPosition = new Vector3(0, 0, -10 * mul);
            myForeground.gameObject.transform.localPosition = new Vector3(0, 0, -20 * mul);
        }

        public virtual void moveTo(Vector3 pos)
        {
            // z is kept unchanged because depth is set by the window layer's updateZOffsets.
            gameObject.transform.position = new Vector3(pos.x, pos.y, gameObject.transform.position.z);
        }

        public override void prepareForEditor(int xSize, int ySize)
        {
            prepareStructure();
        }

        public Vector2 getWindowSize()
        {
            return myWindowSize;
        }
    }
}

/*
 * Holds one layer of windows with its own depth range and modal and stoppable flags. Windows are
 * kept in stacking order: the last entry is on top and gets the smallest z. Top-down scans of the
 * active windows decide which window receives input. A modal layer lets only its topmost active
 * window act.
 */
using ni.game.based;
using System.Collections.Generic;
using UnityEngine;

namespace ni.ui
{
    public class WindowsLayer
    {
        private WindowManager myWindowManager;
        private float myZOffset;
        private bool myIsModal;
        private bool myStoppable;

        /// <summary>
        /// Order matters: the index sets z in updateZOffsets, and scans from the end find the top
        /// window first.
        /// </summary>
        private List<BaseObject> myWindows = new List<BaseObject>();

        public WindowsLayer(WindowManager windowManager, float zOffset, bool isModal, bool stoppable)
        {
            myWindowManager = windowManager;
            myStoppable = stoppable;
            myZOffset = zOffset;
            myIsModal = isModal;
        }

        public bool isModal()
        {
            return myIsModal;
        }

        public void addWindow(BaseObject window)
        {
            // A duplicate add is logged and ignored, so each window appears at most once.
            if (myWindows.Contains(window))
            {
                Debug.LogError("Window already in WindowManager: " + window.name);
                return;
            }

            myWindows.Add(window);
            // The layer is recorded on the window before depths are recomputed.
            window._setWindowLayer(this);
            updateZOffsets();
        }

        public void removeWindow(BaseObject window)
        {
            // Removing moves every window above the removed one down one index, so depths are
            // recomputed.
            int index = myWindows.IndexOf(window);
            if (index != -1)
            {
                myWindows.RemoveAt(index);
                updateZOffsets();
            }

            // The manager is notified even when the window was not in this layer.
            myWindowManager.afterRemoveWindow();
        }

        /// <summary>
        /// Inactive or null entries are skipped, so the top window is the last one that is active;
        /// with no such entry the result is null.
        /// </summary>
        public BaseObject getWindowOnTop()
        {
            for (int i = myWindows.Count - 1; i >= 0; i--)
            {
                BaseObject obj = myWindows[i];
                if (obj != null && obj.isActiveDeeply())
                {
                    return obj;
                }
            }
            return null;
        }

        public void updateZOffsets()
        {
            for (int i = 0; i < myWindows.Count; i++)
            {
                BaseObject obj = myWindows[i];
                if (obj != null)
                {
                    // i << 1 is 2 * i, so each window is 2 units nearer the camera than the one
                    // below. Example: zOffset 100 and three windows give z 100, 98 and 96.
                    obj.transform.SetZ(myZOffset - (i << 1));
                }
            }
        }

        public bool isWindowAccesibleForEvents(BaseObject obj)
        {
            // Counts the active windows above obj while scanning from the top.
            int activeWindows = 0;
            for (int i = myWindows.Count - 1; i >= 0; i--)
            {
                BaseObject win = myWindows[i];
                if (win == obj)
                {
                    // In a modal layer a window can only receive events when no active window lies
                    // above it. In a normal layer it always can.
                    return !myIsModal || activeWindows == 0;
                }
                if (win != null && win.isActiveDeeply())
                {
                    activeWindows++;
                }
            }

            // For a window not found in this layer, a modal layer with any active window refuses
            // it.
            if (myIsModal && activeWindows != 0)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Returns true when the event is consumed. The first active window from the top that
        /// handles it stops the scan.
        /// </summary>
        public bool dispatchEvent(WindowEvent _event)
        {
            int activeWindows = 0;
            for (int i = myWindows.Count - 1; i >= 0; i--)
            {
                BaseObject win = myWindows[i];
                if (win.isActiveDeeply() && win.dispatchEvent(_event))
                {
                    return true;
                }

                // In a modal layer the topmost active window consumes the event even if it did not
                // handle it, so windows below never see it.
                if (win.isActiveDeeply() && isModal())
                {
                    return true;
                }

                if (win.isActiveDeeply())
                {
                    activeWindows++;
                }
            }

            if (myIsModal && activeWindows != 0)
            {
                return true;
            }

            return false;
        }

        public void removeAllWindows()
        {
            // Destroy errors are logged per window so that the remaining windows are still
            // destroyed.
            for (int i = myWindows.Count - 1; i >= 0; i--)
            {
                BaseObject obj = myWindows[i];
                if (obj != null)
                {
                    try
                    {
                        obj.destroy();
                    }
                    catch (System.Exception)
                    {
                        Debug.LogError("Object already was destroyed: " + obj.GetType().ToString());                        
                    }
                }
            }
        }

        /// <summary>
        /// All windows with the same name are destroyed, not just the first.
        /// </summary>
        public void removeWindowsByName(string name)
        {
            for (int i = myWindows.Count - 1; i >= 0; i--)
            {
                BaseObject obj = myWindows[i];
                if (obj != null && obj.name == name)
                {
                    obj.destroy();
                }
            }
        }

        public void stopUpdatingWindows()
        {
            // Layers created as not stoppable are never paused or resumed by this method or
            // startUpdatingWindows.
            if (!myStoppable)
            {
                return;
            }

            for (int i = myWindows.Count - 1; i >= 0; i--)
            {
                BaseObject win = myWindows[i];
                if (win != null)
                {
                    win.setActive(false);
                }
            }
        }

        public void startUpdatingWindows()
        {
            if (!myStoppable)
            {
                return;
            }

            for (int i = myWindows.Count - 1; i >= 0; i--)
            {
                BaseObject win = myWindows[i];
                if (win != null)
                {
                    // Before reactivation, the camera of a "CAMERA_TEX" child is enabled if the
                    // window has one.
                    OffscreenCameraTexture camRender =  win.getChildByName<OffscreenCameraTexture>("CAMERA_TEX");
                    if (camRender!=null) camRender.getCamera().enabled = true;
                    win.setActive(true);
                }
            }
        }

        /// <summary>
        /// Reactivates only the topmost non-null window. The result is true if one was found and
        /// false when the layer is empty or holds only nulls.
        /// </summary>
        public bool resetUpdatingWindowsAfterSystemRemoved()
        {
            for (int i = myWindows.Count - 1; i >= 0; i--)
            {
                BaseObject win = myWindows[i];
                if (win != null)
                {
                    win.setActive(true);
                    return true;
                }
            }

            return false;
        }
    }
}

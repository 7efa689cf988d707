/*
 * Gives scene objects a MonoBehaviour base that adds mouse hover, press and drag tracking, delayed
 * tooltips, string user data, JSON serialization of a child hierarchy, and window-style
 * coordinates measured from the parent's top-left corner. Once an object registers with a
 * processor, _update raycasts its hover collider and routes enter, leave, press, release and drag
 * notifications through WindowEvent to this object and to its events handler. A single static
 * hover owner and a single static tooltip are shared by every instance. Destruction goes through a
 * Destroyable built with a hook into onDestroyEvent, which releases listeners, updater
 * registrations and the windows layer. serialize and _unSerializeImpl visit name, tag, state,
 * children, features and user data in matching order, and rebuild each child from its stored class
 * name.
 */
using System;
using System.Collections.Generic;
using ni.algo.types;
using ni.async;
using ni.events;
using ni.serialization;
using ni.ui;
using ni.ui.tooltip;
using ni.utils;
using ni.utils.math;
using UnityEngine;

namespace ni.game.based
{
    public class BaseObject : MonoBehaviour, ISerializable, IDestroyable, IWindowControl
    {
        #region EDITOR

        public ni.editors.BaseObjectApplier APPLIER;

        #endregion

        /// <summary>
        /// Holders returned by listenEvents; onDestroyEvent calls unlisten on every one, so router
        /// registrations end with the object.
        /// </summary>
        private List<IListenerHolder> myEventCallbacks = new List<IListenerHolder>();

        /// <summary>
        /// Built in the constructor; isAlive, addDestroyHandler and removeDestroyHandler all
        /// delegate to it, and OnDestroy triggers it.
        /// </summary>
        private Destroyable myDestroyer;

        /// <summary>
        /// Handlers accumulate with +=; setActive invokes them only when the active state actually
        /// changes.
        /// </summary>
        public void setActiveChangedListener(VoidDelegate handler)
        {
            myActiveChangedListener += handler;
        }

        private VoidDelegate myActiveChangedListener;

        /// <summary>
        /// The renderer list is captured on the first call and reused afterwards, so renderers
        /// added below this object later are not updated. Each assignment sits in its own try
        /// block, so a renderer destroyed since caching only logs a warning and the loop goes on
        /// with the rest.
        /// </summary>
        public void _setSortingOrderWithCaching(int sortingOrder)
        {
            if (myRenderersCache == null)
            {
                myRenderersCache = GetComponentsInChildren<Renderer>();
            }
            for (int i = 0; i < myRenderersCache.Length; i++)
            {
                try
                {
                    Renderer render = myRenderersCache[i];
                    render.sortingOrder = sortingOrder;
                }
                catch (Exception e)
                {
                    Debug.LogWarning("Warning, _setSortingOrderWithCaching: " + e.Message);
                }
            }
        }

        /// <summary>
        /// Mirrors the last value given to setActive and starts true; _update does nothing while it
        /// is false, and serialize writes it only when false.
        /// </summary>
        private bool myIsActive = true;

        /// <summary>
        /// Raw entries exactly as loaded from the "userData" array, in load order; this list is the
        /// only user data serializeUserData writes.
        /// </summary>
        private List<string> myUserData = null;
        /// <summary>
        /// Key/value view filled from "key#value" entries on load and by setUserData; keys set only
        /// here are not written by serializeUserData.
        /// </summary>
        private Dictionary<string, string> myUserDataHash = null;

        /// <summary>
        /// True once this object has won the hover check in _update, and until it leaves.
        /// </summary>
        private bool myMouseEntered = false;
        /// <summary>
        /// Button state seen in the previous _update, compared each frame to find press and release
        /// edges.
        /// </summary>
        private bool myMousePressed = false;

        /// <summary>
        /// Set when the button goes down while hovered, cleared on release; it drives drag tracking
        /// and gates MOUSE_UP.
        /// </summary>
        private bool myObjectPressed = false;

        /// <summary>
        /// Collider tested against the pointer in _update; while null, no hover, press or drag
        /// events are produced.
        /// </summary>
        private Collider myHoverCollider = null;

        /// <summary>
        /// Pointer position from the previous frame of a press; each drag delta is measured from
        /// it.
        /// </summary>
        private Vector3 myDragMousesPosition;
        private bool myDragProcess = false;

        /// <summary>
        /// Target passed to WindowEvent.fireEvent and the object whose hover, press and drag
        /// overrides also run; defaults to this.
        /// </summary>
        private BaseObject myWindowEventsHandler;

        private Renderer[] myRenderersCache;

        /// <summary>
        /// These four flags make register and unregister calls idempotent, so each processor holds
        /// this object at most once.
        /// </summary>
        private bool myRegisterToUpdater = false;
        private bool myRegisterToFixedUpdater = false;

        private bool myRegisterToGameplayUpdater = false;
        private bool myRegistereToGameplayFixedUpdater = false;

        /// <summary>
        /// Pending delayed job that builds the tooltip; null when nothing is scheduled.
        /// </summary>
        private FunctionJob myShowTooltipJob = null;
        /// <summary>
        /// Shared by all instances and read when the delayed job fires, not when it is queued.
        /// </summary>
        private static bool mySuppressTooltips = false;

        /// <summary>
        /// The one object, across all instances, that currently owns the hover; _update uses it to
        /// choose between overlapping colliders.
        /// </summary>
        private static BaseObject MOUSE_ENTERED_OBJECT;

        protected BaseObject()
        {
            myWindowEventsHandler = this;
            // onDestroyEvent is virtual, so subclass cleanup runs through this hook as well.
            myDestroyer = new Destroyable(
                new HookHandler(() =>
                {
                    onDestroyEvent();
                })
            );

        }

        /// <summary>
        /// Redirects the event target; the handler's overrides run in addition to this object's
        /// own, not instead of them.
        /// </summary>
        public void setWindowEventsHandler(BaseObject windowEventsHandler)
        {
            myWindowEventsHandler = windowEventsHandler;
        }

        /// <summary>
        /// If this object owns the global hover, it leaves first so the old enter is matched by a
        /// leave. Clearing myMouseEntered lets the new collider raise a fresh enter on the next
        /// _update.
        /// </summary>
        public void registerHoverCollider(Collider collider)
        {
            if (MOUSE_ENTERED_OBJECT == this)
            {
                _mouseLeave();
            }
            myMouseEntered = false;
            myHoverCollider = collider;
        }
        public Collider getHoverCollider()
        {
            return myHoverCollider;
        }

        /// <summary>
        /// Reports the Destroyable's state rather than Unity's null check; the tooltip job tests it
        /// before touching this object.
        /// </summary>
        public bool isAlive()
        {
            return myDestroyer.isAlive();
        }

        /// <summary>
        /// Created lazily so objects without user data allocate no dictionary.
        /// </summary>
        private Dictionary<string, string> getUserDataHash()
        {
            if (myUserDataHash == null)
            {
                myUserDataHash = new Dictionary<string, string>();
            }
            return myUserDataHash;
        }

        public List<string> getUserData()
        {
            if (myUserData == null)
            {
                myUserData = new List<string>();
            }
            return myUserData;
        }

        /// <summary>
        /// Returns null for an absent key, because TryGetValue leaves the out value at its default.
        /// </summary>
        public string getUserData(string key)
        {
            string value;
            getUserDataHash().TryGetValue(key, out value);
            return value;
        }

        /// <summary>
        /// Overwrites an existing key or adds a new one; myUserData is left unchanged.
        /// </summary>
        public void setUserData(string key, string value)
        {
            if (getUserDataHash().ContainsKey(key))
            {
                getUserDataHash()[key] = value;
            }
            else
            {
                getUserDataHash().Add(key, value);
            }
        }

        /// <summary>
        /// Cancels this object's pending tooltip job without destroying the shared tooltip,
        /// unlistens every event holder, drops all four updater registrations (each a no-op if not
        /// registered), and removes itself from the windows layer if one was assigned. Overrides
        /// should call the base to keep this cleanup.
        /// </summary>
        protected virtual void onDestroyEvent()
        {
            _cancelShowTooltipJob(false);

            foreach (IListenerHolder listenerHolder in myEventCallbacks)
            {
                listenerHolder.unlisten();
            }
            unRegisterForUpdates();
            unRegisterForFixedUpdates();

            unRegisterForGameplayUpdates();
            unRegisterForGameplayFixedUpdates();

            if (myWindowsLayer != null)
            {
                myWindowsLayer.removeWindow(this);
            }
        }

        public void reset()
        {
            onResetEvent();
        }

        public virtual void onWindowOnTopEvent()
        {

        }

        protected virtual void onResetEvent()
        {

        }

        protected virtual void onFixedUpdateEvent()
        {

        }

        protected virtual void onUpdateEvent()
        {

        }

        /// <summary>
        /// Unity calls this on destruction; it hands off to the Destroyable, which holds the
        /// onDestroyEvent hook and any handlers added with addDestroyHandler.
        /// </summary>
        private void OnDestroy()
        {
            if (myDestroyer != null)
            {
                myDestroyer.destroy();
            }
        }

        /// <summary>
        /// The flag blocks duplicate registration; unRegisterForUpdates clears it before removing.
        /// </summary>
        public void registerForUpdates()
        {
            if (!myRegisterToUpdater)
            {
                Core.jobProcessor.addObjectToUpdater(this);
                myRegisterToUpdater = true;
            }
        }
        /// <summary>
        /// Does nothing when not registered, so onDestroyEvent can call every unregister method
        /// without checking first.
        /// </summary>
        public void unRegisterForUpdates()
        {
            if (myRegisterToUpdater)
            {
                myRegisterToUpdater = false;
                Core.jobProcessor.removeObjectToUpdater(this);
            }
        }

        /// <summary>
        /// Same once-only guard as registerForUpdates, applied to the job processor's fixed-update
        /// list.
        /// </summary>
        public void registerForFixedUpdates()
        {
            if (!myRegisterToFixedUpdater)
            {
                Core.jobProcessor.addObjectToFixedUpdater(this);
                myRegisterToFixedUpdater = true;
            }
        }
        public void unRegisterForFixedUpdates()
        {

            if (myRegisterToFixedUpdater)
            {
                myRegisterToFixedUpdater = false;
                Core.jobProcessor.removeObjectToFixedUpdater(this);
            }
        }


        /// <summary>
        /// Same guard, but registers with the gameplay processor instead of the job processor.
        /// </summary>
        public void registerForGameplayUpdates()
        {
            if (!myRegisterToGameplayUpdater)
            {
                Core.gameplayProcessor.addObjectToUpdater(this);
                myRegisterToGameplayUpdater = true;
            }
        }
        public void unRegisterForGameplayUpdates()
        {
            if (myRegisterToGameplayUpdater)
            {
                myRegisterToGameplayUpdater = false;
                Core.gameplayProcessor.removeObjectToUpdater(this);
            }
        }

        /// <summary>
        /// Once-only registration with the gameplay processor's fixed-update list.
        /// </summary>
        public void registerForGameplayFixedUpdates()
        {
            if (!myRegistereToGameplayFixedUpdater)
            {
                Core.gameplayProcessor.addObjectToFixedUpdater(this);
                myRegistereToGameplayFixedUpdater = true;
            }
        }

        public void unRegisterForGameplayFixedUpdates()
        {

            if (myRegistereToGameplayFixedUpdater)
            {
                myRegistereToGameplayFixedUpdater = false;
                Core.gameplayProcessor.removeObjectToFixedUpdater(this);
            }
        }

        protected virtual void onSetActive(bool isActive)
        {
            
        }

        /// <summary>
        /// The value is always applied to the GameObject, but onSetActive and the listeners run
        /// only on a real change. For example, calling setActive(false) twice fires them once, and
        /// because myIsActive starts true, a first setActive(true) fires nothing.
        /// </summary>
        public void setActive(bool isActive)
        {
            bool bWasActive = myIsActive;
            myIsActive = isActive;
            gameObject.SetActive(myIsActive);

            if (bWasActive != myIsActive)
            {
                onSetActive(myIsActive);
                if (myActiveChangedListener != null)
                {
                    myActiveChangedListener();
                }
            }
        }

        protected virtual void onMouseUp()
        {
        }

        protected virtual void onMouseDown()
        {
        }

        protected virtual void onHoverEnter()
        {
        }

        protected virtual void onHoverLeave()
        {
        }

        protected virtual void onDrag(Vector3 delta, Vector3 mouse)
        {
        }

        protected virtual void onStartDrag()
        {
        }

        protected virtual void onStopDrag()
        {
        }

        /// <summary>
        /// GetComponentsInChildren includes this object's own components but, by default, skips
        /// inactive children, so a hovered object under an inactive child does not count.
        /// </summary>
        public bool isMouseHoveredDeeply()
        {
            if (myMouseEntered)
            {
                return true;
            }
            BaseObject[] baseObjects = GetComponentsInChildren<BaseObject>();
            foreach (BaseObject baseObject in baseObjects)
            {
                if (baseObject.isMouseHovered())
                {
                    return true;
                }
            }
            return false;
        }

        public bool isMouseHovered()
        {
            return myMouseEntered;
        }

        /// <summary>
        /// Delay handed to queueJob before the tooltip appears; returning -1 disables tooltips for
        /// this object.
        /// </summary>
        protected virtual int provideTooltipTimeout()
        {
            return 200;
        }

        /// <summary>
        /// Public form: cancels the pending job and also destroys the current tooltip, unlike the
        /// internal call made during destruction.
        /// </summary>
        public void cancelShowTooltipJob()
        {
            _cancelShowTooltipJob();
        }

        /// <summary>
        /// myTooltip is static, so this destroys whichever tooltip is shown, whether or not this
        /// object created it. The field is cleared before destroy is called, and the != this check
        /// keeps a tooltip from destroying itself.
        /// </summary>
        private void _cancelShowTooltipJob(bool destroyTooltip = true)
        {
            if (myShowTooltipJob != null)
            {
                Core.jobProcessor.cancelJob(myShowTooltipJob);
                myShowTooltipJob = null;
            }

			if (destroyTooltip == true)
			{
	            if (myTooltip != null && myTooltip != this)
	            {
	                BaseObject tooltip = myTooltip;
	                myTooltip = null;
	                tooltip.destroy();
	            }
			}
        }

        /// <summary>
        /// Affects every instance; because the job reads the flag when it fires, setting it during
        /// the delay still prevents that tooltip.
        /// </summary>
        public static void setSuppressTooltips(bool suppress)
        {
            mySuppressTooltips = suppress;
        }

        public static bool getSuppressTooltips()
        {
            return mySuppressTooltips;
        }

        /// <summary>
        /// Forces the current hover owner, if there is one, to leave: it fires MOUSE_LEAVE and its
        /// tooltip is removed.
        /// </summary>
        public static void _freeMOUSE_ENTERED_OBJECT()
        {
            if (MOUSE_ENTERED_OBJECT != null)
            {
                MOUSE_ENTERED_OBJECT._mouseLeave();
            }
        }

        /// <summary>
        /// Clears the global owner first, then fires MOUSE_LEAVE for this object and, if different,
        /// its events handler. It then drops the hover flag and cancels the tooltip job, which also
        /// destroys any shown tooltip.
        /// </summary>
        private void _mouseLeave()
        {
            MOUSE_ENTERED_OBJECT = null;
            WindowEvent.fireEvent(myWindowEventsHandler, WindowEventType.MOUSE_LEAVE, () =>
            {
                onHoverLeave();
                if (myWindowEventsHandler != this)
                {
                    myWindowEventsHandler.onHoverLeave();
                }
            });
            myMouseEntered = false;
            cancelShowTooltipJob();
        }

        /// <summary>
        /// Acts only while myIsActive is set, the object is alive, and every ancestor is active.
        /// With a hover collider it settles hover ownership and press or release edges first; then
        /// onUpdateEvent runs; then drag deltas are measured while pressed. Without a collider only
        /// onUpdateEvent and the drag step run.
        /// </summary>
        public void _update()
        {
            if (myIsActive && myDestroyer.isAlive() && isActiveDeeply())
            {
                if (myHoverCollider != null)
                {
                    RaycastHit myHoverColliderHit;
                    // The hit point is kept so its z can be compared with the current owner's hit.
                    bool collide = Core.windowManager.hasCollision(myHoverCollider, out myHoverColliderHit);

                    if (collide)
                    {
                        if (!myMouseEntered)
                        {
                            // Another object owns the hover; its collider is re-tested to decide
                            // which one keeps it.
                            if (MOUSE_ENTERED_OBJECT != null)
                            {
                                RaycastHit lastEntered;
                                bool collideLastEntered = Core.windowManager.hasCollision(MOUSE_ENTERED_OBJECT.myHoverCollider, out lastEntered);
                                if (collideLastEntered)
                                {
                                    // The smaller hit z wins. If this hit is at z 1 and the
                                    // owner's at z 3, the owner loses and leaves; on equal z the
                                    // owner keeps the hover.
                                    if (myHoverColliderHit.point.z < lastEntered.point.z)
                                    {
                                        collideLastEntered = false;
                                    }
                                }

                                // The owner also loses if it no longer collides or one of its
                                // ancestors was deactivated.
                                if (collideLastEntered == false || MOUSE_ENTERED_OBJECT.isActiveDeeply() == false)
                                {
                                    MOUSE_ENTERED_OBJECT._mouseLeave();
                                }
                                else
                                {
                                    // This object yields: onUpdateEvent runs and the method
                                    // returns early, skipping press and drag handling.
                                    // myMouseEntered stays false and myMousePressed is not
                                    // updated, so the enter is retried next frame.
                                    onUpdateEvent();
                                    return;
                                }
                            }
                            // The slot is claimed before MOUSE_ENTER fires.
                            MOUSE_ENTERED_OBJECT = this;

                            WindowEvent.fireEvent(myWindowEventsHandler, WindowEventType.MOUSE_ENTER, () =>
                            {
                                onHoverEnter();
                                if (myWindowEventsHandler != this)
                                {
                                    myWindowEventsHandler.onHoverEnter();
                                }
                                if (UnityExtensions.isRuntime())
                                {
                                    // Tooltip scheduling runs only when
                                    // UnityExtensions.isRuntime() is true and this object's
                                    // timeout is not -1.
                                    int tooltipTimeout = provideTooltipTimeout();
                                    if (tooltipTimeout != -1)
                                    {
                                        // A tooltip already shown, by this or another object since
                                        // the field is shared, is destroyed before the new job is
                                        // queued.
                                        if (myTooltip != null)
                                        {
                                            cancelShowTooltipJob(); // destroy tooltip
                                        }
                                        // When the job fires, a tooltip is built only if both
                                        // TooltipText and TooltipClass user data are non-empty.
                                        // TooltipClass must be a name Type.GetType resolves to a
                                        // TooltipBase subclass.
                                        myShowTooltipJob = Core.jobProcessor.queueJob(
                                            tooltipTimeout,
                                            () =>
                                            {
                                                // The object may have been destroyed during the
                                                // delay, so this is checked before touching it.
                                                if (!isAlive())
                                                {
                                                    Debug.LogError("BaseObject already was deleted. Exit myShowTooltipJob");
                                                    return;
                                                }
                                                string AS_TOOLTIP_CLASS = getUserData("TooltipClass");
                                                string AS_TOOLTIP_TEXT = getUserData("TooltipText");
                                                if (!string.IsNullOrEmpty(AS_TOOLTIP_CLASS) && !string.IsNullOrEmpty(AS_TOOLTIP_TEXT))
                                                {
                                                    if (myTooltip != null)
                                                    {
                                                        cancelShowTooltipJob(); // destroy tooltip
                                                    }

                                                    if (mySuppressTooltips == false)
                                                    {
                                                        // The tooltip is parented here at zero local
                                                        // position, given this object as its setup argument,
                                                        // and moved onto this object's layer.
                                                        myTooltip = createObject<TooltipBase>(Type.GetType(AS_TOOLTIP_CLASS));
                                                        addChild(myTooltip);
                                                        myTooltip.setup(this);
                                                        setLayerDeep(myTooltip.transform, gameObject.layer);
                                                    }
                                                }
                                            },
                                            "myShowTooltipJob", false, 0);
                                    }
                                }
                            });
                            // If the button was pressed on this object, and the pointer left and
                            // came back still holding it, MOUSE_DOWN fires again on re-entry and
                            // the tooltip is cancelled.
                            if (myObjectPressed)
                            {
                                WindowEvent.fireEvent(myWindowEventsHandler, WindowEventType.MOUSE_DOWN, () =>
                                {
                                    onMouseDown();
                                    if (myWindowEventsHandler != this)
                                    {
                                        myWindowEventsHandler.onMouseDown();
                                    }
                                });
                                cancelShowTooltipJob();
                            }
                            myMouseEntered = true;
                        }
                    }
                    else
                    {
                        // A leave fires only if this object had entered; an object that yielded
                        // never entered and so fires none.
                        if (myMouseEntered)
                        {
                            _mouseLeave();
                        }
                    }

                    // Edge detection against last frame: down then up is a release, up then down
                    // is a press.
                    bool leftButtonPressed = Core.windowManager.isLBPressed();
                    if (myMousePressed && !leftButtonPressed)
                    {
                        // MOUSE_UP fires only for a release over the object after pressing on it.
                        // A release elsewhere just clears the press and ends any drag.
                        if (myMouseEntered && myObjectPressed)
                        {
                            WindowEvent.fireEvent(myWindowEventsHandler, WindowEventType.MOUSE_UP, () =>
                            {
                                onMouseUp();
                                if (myWindowEventsHandler != this)
                                {
                                    myWindowEventsHandler.onMouseUp();
                                }
                            });
                            cancelShowTooltipJob();
                        }
                        myObjectPressed = false;
                        if (myDragProcess)
                        {
                            myDragProcess = false;
                            WindowEvent.fireEvent(myWindowEventsHandler, WindowEventType.DRAG_STOP, () =>
                            {
                                onStopDrag();
                                if (myWindowEventsHandler != this)
                                {
                                    myWindowEventsHandler.onStopDrag();
                                }
                            });
                        }
                    }
                    else if (!myMousePressed && leftButtonPressed)
                    {
                        // A press starts only when the button goes down while hovering; pressing
                        // outside and sliding in does not count. The press position seeds drag
                        // tracking.
                        if (myMouseEntered && !myObjectPressed)
                        {
                            WindowEvent.fireEvent(myWindowEventsHandler, WindowEventType.MOUSE_DOWN, () =>
                            {
                                onMouseDown();
                                if (myWindowEventsHandler != this)
                                {
                                    myWindowEventsHandler.onMouseDown();
                                }
                            });
                            myObjectPressed = true;
                            myDragMousesPosition = Core.windowManager.getMousePoint();
                        }
                        // Any button-down edge cancels this object's tooltip, even a press made
                        // elsewhere.
                        cancelShowTooltipJob();
                    }
                    // Stored after the edge checks so the next frame compares against this one.
                    myMousePressed = leftButtonPressed;
                }

                onUpdateEvent();

                // While pressed, movement since the last frame becomes the drag delta. For
                // example, moving from (10,5,0) to (13,5,0) gives DIFF (3,0,0). The first non-zero
                // delta fires DRAG_START once, each non-zero delta fires DRAG, and still frames
                // fire nothing.
                if (myObjectPressed)
                {
                    Vector3 MOUSE_POS = Core.windowManager.getMousePoint();
                    Vector3 DIFF = MOUSE_POS - myDragMousesPosition;
                    myDragMousesPosition = MOUSE_POS;
                    if (DIFF.sqrMagnitude != 0)
                    {
                        if (!myDragProcess)
                        {
                            myDragProcess = true;
                            WindowEvent.fireEvent(myWindowEventsHandler, WindowEventType.DRAG_START, () =>
                            {
                                onStartDrag();
                                if (myWindowEventsHandler != this)
                                {
                                    myWindowEventsHandler.onStartDrag();
                                }
                            });
                        }

                        WindowEvent.fireEvent(myWindowEventsHandler, WindowEventType.DRAG, () =>
                        {
                            onDrag(DIFF, MOUSE_POS);
                            if (myWindowEventsHandler != this)
                            {
                                myWindowEventsHandler.onDrag(DIFF, MOUSE_POS);
                            }
                        });
                    }
                }
            }
        }

        /// <summary>
        /// Runs onFixedUpdateEvent only when every ancestor is active and the object is alive;
        /// unlike _update, it does not read myIsActive.
        /// </summary>
        public void _fixedUpdate()
        {
            if (isActiveDeeply() && myDestroyer.isAlive())
            {
                onFixedUpdateEvent();
            }
        }

        public void setZ(float z)
        {
            transform.SetLocalZ(z);
        }

        /// <summary>
        /// Walks up from this object. For example, an active object under an inactive grandparent
        /// returns false.
        /// </summary>
        public bool isActiveDeeply()
        {
            if (!gameObject.activeSelf)
            {
                return false;
            }
            for (Transform parent = gameObject.transform.parent; parent != null; parent = parent.parent)
            {
                if (!parent.gameObject.activeSelf)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// When Core.eventRouter is not set, registers nothing and returns null. Otherwise the
        /// holder is also kept, so onDestroyEvent unlistens it.
        /// </summary>
        public IListenerHolder listenEvents<TEvent>(EventCallback<TEvent> evt, bool weak = false) where TEvent : AbstractEvent
        {
            EventRouter myEventRouter = Core.eventRouter;
            if (myEventRouter != null)
            {
                IListenerHolder listenerHolder = myEventRouter.registerListener<TEvent>(evt, weak);
                myEventCallbacks.Add(listenerHolder);
                return listenerHolder;
            }
            return null;
        }

        /// <summary>
        /// Builds a new GameObject named after the component type. type may be any subclass of
        /// TBaseObject, and a null type falls back to TBaseObject. A component type that is not a
        /// TBaseObject fails the cast. Passing callOnCreate false defers onCreated, which
        /// unSerializeChildren uses so each child is filled from JSON first.
        /// </summary>
        public static TBaseObject createObject<TBaseObject>(System.Type type = null, bool callOnCreate = true)
            where TBaseObject : BaseObject
        {
            GameObject newBaseObject = new GameObject("BaseObject");
            if (type == null)
            {
                type = typeof(TBaseObject);
            }
            newBaseObject.name = type.Name;
            TBaseObject instance = (TBaseObject)newBaseObject.AddComponent(type);
            if (callOnCreate)
            {
                instance.onCreated();
            }
            return instance;
        }

        public TUnityComponent addComponent<TUnityComponent>()
            where TUnityComponent : Component
        {
            return gameObject.AddComponent<TUnityComponent>();
        }

        /// <summary>
        /// Lets callers run onCreated themselves after createObject(..., false).
        /// </summary>
        public void explicitOnCreated()
        {
            onCreated();
        }

        protected virtual void onCreated()
        {

        }

        public void setParent(Transform aTransform)
        {
            gameObject.transform.SetParent(aTransform);
        }

        public void setParent(GameObject aGameObject)
        {
            setParent(aGameObject.transform);
        }

        public void setParent(BaseObject baseObject)
        {
            setParent(baseObject.gameObject);
        }

        protected virtual void onAddWindowChild(IWindowControl child)
        {

        }

        /// <summary>
        /// Records the control, runs the subclass hook, then reparents its GameObject here at zero
        /// local position.
        /// </summary>
        public virtual void addWindowChild(IWindowControl child)
        {
            myWindowControls.Add(child);
            onAddWindowChild(child);
            addChild(child.getGameObject());
        }

        /// <summary>
        /// SetParent keeps world position by default, so resetting localPosition is what places the
        /// child at this object's origin.
        /// </summary>
        public void addChild(BaseObject baseObject)
        {
            baseObject.setParent(this);
            baseObject.transform.localPosition = Vector3.zero;
        }

        public void addChild(GameObject gameObject)
        {
            gameObject.transform.SetParent(transform);
            gameObject.transform.localPosition = Vector3.zero;
        }
        
        /// <summary>
        /// isActive and layer are written only when they differ from their defaults (true and 0),
        /// which _unSerializeImpl restores when the keys are absent. "class" is the
        /// namespace-qualified type name that unSerializeChildren later passes to Type.GetType.
        /// Without an assembly qualifier, that lookup searches only the calling assembly and the
        /// core library.
        /// </summary>
        public virtual void serialize(JsonSerializer serializer)
        {
            serializer.add("name", name);
            serializer.add("tag", tag);
            if (myIsActive == false)
            {
                serializer.add("isActive", myIsActive);
            }
            if (gameObject.layer != 0)
            {
                serializer.add("layer", gameObject.layer);
            }
            serializer.add("class", GetType() + "");
            serializeChildren(serializer);
            serializeFeatures(serializer);
            serializeUserData(serializer);
        }

        /// <summary>
        /// setActive runs before the children are created, so with isActive false they are built
        /// under an already inactive object. onCreated runs last, after children, features and user
        /// data are restored.
        /// </summary>
        protected virtual void _unSerializeImpl(JsonSerializer serializer, bool callOnCreate)
        {
            name = serializer.getString("name", string.Empty);
            string tag = serializer.getString("tag", string.Empty);
            if (!string.IsNullOrEmpty(tag))
            {
                this.tag = tag;
            }
            gameObject.layer = serializer.getInt("layer", 0);
            setActive(serializer.getBool("isActive", true));
            unSerializeChildren(serializer);
            unSerializeFeatures(serializer);
            unSerializeUserData(serializer);
            if (callOnCreate)
            {
                onCreated();
            }
        }

        /// <summary>
        /// Public entry that always finishes with onCreated.
        /// </summary>
        public virtual void unSerialize(JsonSerializer serializer)
        {
            _unSerializeImpl(serializer, true);
        }

        /// <summary>
        /// Writes one {"data": entry} object per myUserData item, and nothing when the list is
        /// empty; pairs added only through setUserData are not included.
        /// </summary>
        protected void serializeUserData(JsonSerializer serializer)
        {
            if (getUserData().Count > 0)
            {
                JsonSerializer.Array myArray = serializer.addArray("userData", null);
                for (int i = 0; i < myUserData.Count; i++)
                {
                    JsonSerializer aSerializer = myArray.addItem();
                    aSerializer.add("data", myUserData[i]);
                }
            }
        }

        #region UserDataForSerializer

        /// <summary>
        /// The serializer last passed to unSerializeUserData, including a null one.
        /// </summary>
        private JsonSerializer mySerializerForUserData;

        public JsonSerializer getSerializerForUserData()
        {
            return mySerializerForUserData;
        }

        #endregion

        /// <summary>
        /// Each loaded entry is kept whole in myUserData. When it splits on '#' into exactly two
        /// parts, it is also stored as a key/value pair: "TooltipText#Hello" sets TooltipText to
        /// Hello, while "a#b#c" or "flag" is kept only in the list.
        /// </summary>
        public void unSerializeUserData(JsonSerializer serializer)
        {
            mySerializerForUserData = serializer;
            if (serializer != null)
            {
                JsonSerializer.Array myArray = serializer.getArray("userData");
                if (myArray != null)
                {
                    // Called for its side effect of creating myUserData before the Add below.
                    getUserData();
                    for (int n = 0; n < myArray.size(); n++)
                    {
                        JsonSerializer aSerializer = myArray.getItem(n);
                        string data = aSerializer.getString("data", string.Empty);
                        myUserData.Add(data);
                        string[] userData = data.Split(new char[]
                        {
                            '#'
                        });
                        if (userData != null && userData.Length == 2)
                        {
                            setUserData(userData[0], userData[1]);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// x and y are rounded with NIMathUtils.round2digits; z, rotation and scale are written as
        /// is. Rotation comes from eulerAngles (world space) and is read back into eulerAngles.
        /// Each window size is written only when set.
        /// </summary>
        protected void serializeTransformData(JsonSerializer serializer)
        {
            serializer.add("transform.position.x", NIMathUtils.round2digits(transform.localPosition.x));
            serializer.add("transform.position.y", NIMathUtils.round2digits(transform.localPosition.y));
            serializer.add("transform.position.z", transform.localPosition.z);

            serializer.add("transform.localRotation.x", transform.eulerAngles.x);
            serializer.add("transform.localRotation.y", transform.eulerAngles.y);
            serializer.add("transform.localRotation.z", transform.eulerAngles.z);

            serializer.add("transform.localScale.x", transform.localScale.x);
            serializer.add("transform.localScale.y", transform.localScale.y);
            serializer.add("transform.localScale.z", transform.localScale.z);

            if (myWindowWidth != -1)
            {
                serializer.add("myWindowWidth", myWindowWidth);
            }

            if (myWindowHeight != -1)
            {
                serializer.add("myWindowHeight", myWindowHeight);
            }
        }

        /// <summary>
        /// Missing keys fall back to position 0, scale 1, rotation 0 and window size -1 (unset).
        /// The size is assigned directly, bypassing setWindowWidth and setWindowHeight, so no
        /// children move. Because eulerAngles is world space, the result depends on the parent at
        /// the time of the call.
        /// </summary>
        protected void unSerializeTransformData(JsonSerializer serializer)
        {
            transform.localPosition = new Vector3(
                        serializer.getFloatRounded2("transform.position.x", 0f),
                        serializer.getFloatRounded2("transform.position.y", 0f),
                        serializer.getFloat("transform.position.z", 0f));

            transform.localScale = new Vector3(
                        serializer.getFloat("transform.localScale.x", 1),
                        serializer.getFloat("transform.localScale.y", 1),
                        serializer.getFloat("transform.localScale.z", 1));

            transform.eulerAngles = new Vector3(
                        serializer.getFloat("transform.localRotation.x", 0f),
                        serializer.getFloat("transform.localRotation.y", 0f),
                        serializer.getFloat("transform.localRotation.z", 0f));

            myWindowWidth = serializer.getFloat("myWindowWidth", -1);
            myWindowHeight = serializer.getFloat("myWindowHeight", -1);
        }

        /// <summary>
        /// GetComponentsInChildren returns components at every depth. The two checks keep only
        /// DisplayObject components on direct children, and each of those serializes its own
        /// subtree in turn.
        /// </summary>
        private void serializeChildren(JsonSerializer serializer)
        {
            serializer.add("name", name);
            serializer.add("tag", tag);
            DisplayObject[] childs = GetComponentsInChildren<DisplayObject>();

            if (childs.Length > 0)
            {
                JsonSerializer.Array myArray = serializer.addArray("children", null);
                for (int i = 0; i < childs.Length; ++i)
                {
                    BaseObject child = childs[i];
                    if (child.gameObject.GetInstanceID() != gameObject.GetInstanceID())
                    {
                        if (gameObject.transform == child.gameObject.transform.parent)
                        {
                            child.serialize(myArray.addItem());
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Only FeatureObject components on this same GameObject are written; those on descendants
        /// are skipped here.
        /// </summary>
        protected void serializeFeatures(JsonSerializer serializer)
        {
            serializer.add("name", name);
            serializer.add("tag", tag);
            FeatureObject[] features = GetComponentsInChildren<FeatureObject>();

            if (features.Length > 0)
            {
                JsonSerializer.Array myArray = serializer.addArray("features", null);
                for (int i = 0; i < features.Length; ++i)
                {
                    BaseObject child = features[i];
                    if (child.gameObject.GetInstanceID() == gameObject.GetInstanceID())
                    {
                        child.serialize(myArray.addItem());
                    }
                }
            }
        }

        /// <summary>
        /// Each child is created with onCreated deferred and attached at zero local position;
        /// unSerialize then fills it and runs onCreated. A class name that Type.GetType cannot
        /// resolve yields null, so that child is built as a plain BaseObject.
        /// </summary>
        private void unSerializeChildren(JsonSerializer serializer)
        {
            JsonSerializer.Array childs = serializer.getArray("children");
            if (childs != null)
            {
                for (int i = 0; i < childs.size(); i++)
                {
                    JsonSerializer childSerializer = childs.getItem(i);
                    string className = childSerializer.getString("class", string.Empty);
                    BaseObject child = createObject<BaseObject>(Type.GetType(className), false);
                    addChild(child);
                    child.unSerialize(childSerializer);
                }
            }
        }

        /// <summary>
        /// Features are added as components of this GameObject by class name and restored in array
        /// order. Each one's unSerialize also runs its onCreated.
        /// </summary>
        protected void unSerializeFeatures(JsonSerializer serializer)
        {
            JsonSerializer.Array features = serializer.getArray("features");

            if (features != null)
            {
                for (int i = 0; i < features.size(); i++)
                {
                    JsonSerializer featureSerializer = features.getItem(i);
                    string className = featureSerializer.getString("class", string.Empty);

                    BaseObject feature = (BaseObject)gameObject.AddComponent(Type.GetType(className));
                    feature.unSerialize(featureSerializer);
                }
            }
        }

        /// <summary>
        /// Adds an extra callback to the same Destroyable that runs onDestroyEvent.
        /// </summary>
        public void addDestroyHandler(HookHandler destroyHandler)
        {
            myDestroyer.addHandler(destroyHandler);
        }
        public void removeDestroyHandler(HookHandler destroyHandler)
        {
            myDestroyer.removeHandler(destroyHandler);
        }

        /// <summary>
        /// Cancels the pending tooltip job but leaves the shared tooltip in place, then destroys
        /// the whole GameObject. Unity carries out the destruction after the current update loop,
        /// which is when OnDestroy runs.
        /// </summary>
        public void destroy()
        {
            _cancelShowTooltipJob(false);
            destroy(gameObject);
        }

        /// <summary>
        /// Wrapper over Object.Destroy; a positive delay postpones destruction by that many
        /// seconds.
        /// </summary>
        public static void destroy(UnityEngine.Object obj, float timeDelayInSeconds = 0)
        {
            Destroy(obj, timeDelayInSeconds);
        }

        /// <summary>
        /// The loop does not stop at the first match, so the outermost UIWindowBaseObject ancestor
        /// wins. For Root(window)/Panel(window)/Button, it returns Root.
        /// </summary>
        public UIWindowBaseObject getParentWindow()
        {
            UIWindowBaseObject win = null;
            for (Transform parentObject = transform.parent; parentObject != null; parentObject = parentObject.parent)
            {
                UIWindowBaseObject w = parentObject.GetComponent<UIWindowBaseObject>();
                if (w != null)
                {
                    win = w;
                }
            }
            return win;
        }

        /// <summary>
        /// Produces "Window/Name" from the outermost window, or just the GameObject name when there
        /// is none.
        /// </summary>
        public string getFullnameAsWindowControl()
        {
            UIWindowBaseObject parentWindow = getParentWindow();
            if (parentWindow == null)
            {
                return gameObject.name;
            }
            return parentWindow.gameObject.name + "/" + gameObject.name;
        }

        /// <summary>
        /// Splits the path on '/' and resolves each segment with FindChildDeep beneath the previous
        /// match. With a null start, the first segment is looked up with GameObject.Find and the
        /// rest are searched under it: for "Root/Panel/OK" it finds Root, then Panel, then OK. Any
        /// segment not found returns null.
        /// </summary>
        public static Transform findChildByNameDeep(Transform transform, string childName)
        {
            string[] parentObjectsName = childName.Split(new char[]
            {
                '/'
            });
            Transform tParent = transform;
            int firstSegment = 0;
            if (tParent == null)
            {
                GameObject parent = GameObject.Find(parentObjectsName[0]);
                if (parent == null)
                {
                    return null;
                }
                tParent = parent.transform;
                firstSegment = 1;
            }
            for (int i = firstSegment; i < parentObjectsName.Length; ++i)
            {
                string objName = parentObjectsName[i];
                tParent = tParent.FindChildDeep(objName);
                if (tParent == null)
                {
                    return null;
                }
            }
            return tParent;
        }

        public Transform getChildByName(string childName)
        {
            return findChildByNameDeep(transform, childName);
        }

        /// <summary>
        /// Returns null when the path or the component is missing; TControl is constrained only to
        /// class, so it may be an interface.
        /// </summary>
        public TControl getChildByName<TControl>(string childName)
            where TControl : class
        {
            Transform childTransform = findChildByNameDeep(transform, childName);
            if (childTransform != null)
            {
                return childTransform.GetComponent<TControl>();
            }
            return null;
        }

        /// <summary>
        /// Does nothing when the path or the TextObject is missing; value is passed through to
        /// TextObject.setText.
        /// </summary>
        public void setText(string childName, string text, string value = "")
        {
            Transform childTransform = findChildByNameDeep(transform, childName);
            if (childTransform != null)
            {
                ni.game.based.text.TextObject label = childTransform.GetComponent<ni.game.based.text.TextObject>();
                if (label != null)
                {
                    label.setText(text, value);
                }
            }
        }

        public void setTextAsIs(string childName, string text)
        {
            Transform childTransform = findChildByNameDeep(transform, childName);
            if (childTransform != null)
            {
                ni.game.based.text.TextObject label = childTransform.GetComponent<ni.game.based.text.TextObject>();
                if (label != null)
                {
                    label.setTextAsIs(text);
                }
            }
        }
        
        #region Dispatcher 
	        /// <summary>
	        /// The stored layer is read only by onDestroyEvent, to remove this object as a window.
	        /// </summary>
	        public void _setWindowLayer(WindowsLayer windowsLayer)
	        {
	            myWindowsLayer = windowsLayer;
	        }
	
	        private WindowsLayer myWindowsLayer;
	
	        /// <summary>
	        /// Extra objects that dispatchEventInChildren visits after its direct children; they
	        /// need not sit under this transform.
	        /// </summary>
	        private List<BaseObject> myObjectsForDispatchPump;
	
	        /// <summary>
	        /// Duplicates are not checked: an object added twice is visited twice and needs two
	        /// removes.
	        /// </summary>
	        public void addToDispatcherPump(BaseObject baseObject)
	        {
	            if (myObjectsForDispatchPump == null)
	            {
	                myObjectsForDispatchPump = new List<BaseObject>();
	            }
	            myObjectsForDispatchPump.Add(baseObject);
	        }
	
	        public void removeFromDispatcherPump(BaseObject baseObject)
	        {
	            if (myObjectsForDispatchPump == null)
	            {
	                return;
	            }
	            myObjectsForDispatchPump.Remove(baseObject);
	        }
	
	        /// <summary>
	        /// Depth-first search for the object the event targets. Each direct child is tried,
	        /// then its subtree, then each pump object the same way. The first match dispatches and
	        /// stops the search with true. Inactive children are not returned by
	        /// GetComponentsInChildren and are never visited.
	        /// </summary>
	        public virtual bool dispatchEventInChildren(WindowEvent _event)
	        {
	            BaseObject[] baseObjects = GetComponentsInChildren<BaseObject>();
	
	            foreach (BaseObject child in baseObjects)
	            {
	                if (child.gameObject.GetInstanceID() != gameObject.GetInstanceID())
	                {
	                    if (child.transform.parent.gameObject.GetInstanceID() == gameObject.GetInstanceID()) // only children
	                    {
	                        if (child.dispatchEvent(_event))
	                        {
	                            return true;
	                        }
	                        if (child.dispatchEventInChildren(_event))
	                        {
	                            return true;
	                        }
	                    }
	                }
	            }
	
	            if (myObjectsForDispatchPump != null)
	            {
	                for (int i = 0; i < myObjectsForDispatchPump.Count; ++i)
	                {
	                    BaseObject child = myObjectsForDispatchPump[i];
	                    if (child.dispatchEvent(_event))
	                    {
	                        return true;
	                    }
	                    if (child.dispatchEventInChildren(_event))
	                    {
	                        return true;
	                    }
	                }
	            }
	
	            return false;
	        }
	
	        public virtual bool dispatchEvent(WindowEvent _event)
	        {
	            // A Target that is not a BaseObject becomes null and never matches.
	            BaseObject handler = _event.Target as BaseObject;
	            // Matches on this object or its events handler, so when several objects share a
	            // handler, the first one reached dispatches for it.
	            if (handler == myWindowEventsHandler || handler == this)
	            {
	                _event.dispatch();
	                return true;
	            }
	            return false;
	        }

        #endregion

        protected virtual void onApplyModifications()
        {

        }

        public void applyModifications()
        {
            onApplyModifications();
        }
        
        public GameObject getGameObject()
        {
            return gameObject;
        }

        public BaseObject getBaseObject()
        {
            return this;
        }

        // callback IWindowControl
        public virtual float getWindowX()
        {
            // Converts the centred local x to a left edge measured from the parent's left edge.
            // With parent width 200, own width 50 and local x 10, it gives 100 + (10 − 25) = 85.
            // Without an IWindowControl parent, the parent half-width is 0.
            float parentHalfWidth = 0;
            if (transform.parent != null)
            {
                IWindowControl windowControlParent = transform.parent.GetComponent<IWindowControl>();
                if (windowControlParent != null)
                {
                    parentHalfWidth = windowControlParent.getWindowWidth() / 2;
                }
            }
            return parentHalfWidth + (transform.localPosition.x - getWindowWidth() / 2);
        }

        public virtual float getWindowY()
        {
            // Y grows downward, and the top edge is measured from the parent's top. With parent
            // height 100, own height 20 and local y 10, it gives 50 − (10 + 10) = 30.
            float parentHalfHeight = 0;
            if (transform.parent != null)
            {
                IWindowControl windowControlParent = transform.parent.GetComponent<IWindowControl>();
                if (windowControlParent != null)
                {
                    parentHalfHeight = windowControlParent.getWindowHeight() / 2;
                }
            }
            return parentHalfHeight - (transform.localPosition.y + getWindowHeight() / 2);
        }

        /// <summary>
        /// Inverse of getWindowX: x 85 with parent width 200 and own width 50 gives local x 85 + 25
        /// − 100 = 10.
        /// </summary>
        public virtual void setWindowX(float x)
        {
            float parentHalfWidth = 0;
            if (transform.parent != null)
            {
                IWindowControl windowControlParent = transform.parent.gameObject.GetComponent<IWindowControl>();
                if (windowControlParent != null)
                {
                    parentHalfWidth = windowControlParent.getWindowWidth() / 2;
                }
            }
            transform.localPosition = new Vector3(x + getWindowWidth() / 2 - parentHalfWidth, transform.localPosition.y, transform.localPosition.z);
        }

        /// <summary>
        /// Inverse of getWindowY: y 30 with parent height 100 and own height 20 gives local y −30 −
        /// 10 + 50 = 10.
        /// </summary>
        public virtual void setWindowY(float y)
        {
            float parentHalfHeight = 0;
            if (transform.parent != null)
            {
                IWindowControl windowControlParent = transform.parent.gameObject.GetComponent<IWindowControl>();
                if (windowControlParent != null)
                {
                    parentHalfHeight = windowControlParent.getWindowHeight() / 2;
                }
            }
            transform.localPosition = new Vector3(transform.localPosition.x,
                                                  -y - getWindowHeight() / 2 + parentHalfHeight,
                                                  transform.localPosition.z);
        }

        /// <summary>
        /// Controls added through addWindowChild, in the order they were added.
        /// </summary>
        private List<IWindowControl> myWindowControls = new List<IWindowControl>();

        /// <summary>
        /// -1 means unset: the getters then report 0, serializeTransformData omits the value, and
        /// the first setter call moves nothing.
        /// </summary>
        private float myWindowWidth = -1;
        private float myWindowHeight = -1;

        /// <summary>
        /// Keeps the left edge and the children's positions fixed while the width changes. Going
        /// from 100 to 60 gives delta 20: local x moves from 10 to −10 and each child moves +20, so
        /// the left edge stays at 10 − 50 = −10 − 30 = −40.
        /// </summary>
        public virtual void setWindowWidth(float width)
        {
            if (myWindowWidth != -1)
            {
                float delta = (myWindowWidth - width) / 2;
                transform.localPosition = new Vector3(transform.localPosition.x - delta, transform.localPosition.y, transform.localPosition.z);
                for (int i = transform.childCount - 1; i >= 0; --i)
                {
                    Transform transformChild = transform.GetChild(i);
                    transformChild.localPosition = new Vector3(transformChild.localPosition.x + delta, transformChild.localPosition.y, transformChild.localPosition.z);
                }
            }
            myWindowWidth = width;
        }

        /// <summary>
        /// Keeps the top edge fixed in the same way. Going from 100 to 60 raises y from 10 to 30
        /// and lowers each child by 20, so y + h/2 stays at 60.
        /// </summary>
        public virtual void setWindowHeight(float height)
        {
            if (myWindowHeight != -1)
            {
                float delta = (myWindowHeight - height) / 2;
                transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y + delta, transform.localPosition.z);
                for (int i = transform.childCount - 1; i >= 0; --i)
                {
                    Transform transformChild = transform.GetChild(i);
                    transformChild.localPosition = new Vector3(transformChild.localPosition.x, transformChild.localPosition.y - delta, transformChild.localPosition.z);
                }
            }
            myWindowHeight = height;
        }

        /// <summary>
        /// These three hooks are consulted by setLayerDeep; the base versions allow every layer.
        /// </summary>
        public virtual bool canBeSetOnLayer(int layer)
        {
            return true;
        }

        public virtual bool childCanBeSetOnLayer(GameObject child, int layer)
        {
            return true;
        }

        public virtual bool canBeSetOnLayerForChildren(int layer)
        {
            return true;
        }

        /// <summary>
        /// Sets the given object's layer unconditionally, then recurses unless its BaseObject
        /// refuses through canBeSetOnLayerForChildren. Each child can be vetoed by the parent's
        /// childCanBeSetOnLayer or by its own canBeSetOnLayer, and a vetoed child keeps its layer
        /// along with its whole subtree.
        /// </summary>
        public static void setLayerDeep(Transform trObject, int layer)
        {
            trObject.gameObject.layer = layer;

            BaseObject baseObject = trObject.gameObject.GetComponent<BaseObject>();
            if (baseObject == null || baseObject.canBeSetOnLayerForChildren(layer))
            {
                for (int i = 0; i < trObject.transform.childCount; i++)
                {
                    Transform child = trObject.transform.GetChild(i);
                    if (baseObject != null && baseObject.childCanBeSetOnLayer(child.gameObject, layer) == false)
                    {
                        continue;
                    }

                    BaseObject childBaseObject = child.GetComponent<BaseObject>();
                    if (childBaseObject == null)
                    {
                        setLayerDeep(child, layer);
                    }
                    else
                    {
                        if (childBaseObject.canBeSetOnLayer(layer))
                        {
                            setLayerDeep(child, layer);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Sets the size without the edge-preserving shift that setWindowWidth applies; the Height
        /// variant below does the same.
        /// </summary>
        protected void _forceSetWindowWidth(float width)
        {
            myWindowWidth = width;
        }

        protected void _forceSetWindowHeight(float height)
        {
            myWindowHeight = height;
        }

        public virtual float getWindowWidth()
        {
            return myWindowWidth == -1 ? 0 : myWindowWidth;
        }

        public virtual float getWindowHeight()
        {
            return myWindowHeight == -1 ? 0 : myWindowHeight;
        }

        /// <summary>
        /// Shared by every BaseObject, so only one tooltip is tracked at a time, and showing or
        /// cancelling from any object replaces or destroys it.
        /// </summary>
        private static TooltipBase myTooltip = null;
    }
}

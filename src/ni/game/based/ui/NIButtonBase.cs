/*
 * Shared button behaviour. It tracks an NIButtonStates value that hover, mouse down and up, and
 * enable calls change, and reports each real change to subclasses through onSetState. A click is
 * recognised when a mouse up follows a mouse down on this button's own collider, or when the bound
 * key is pressed during an update. Either way, createClickJob queues a delayed job that, through
 * WindowEvent.btnClick, calls onBeforeClick and the listeners and then fires action events. At
 * most one click job is pending, and a destroy handler cancels it.
 */
using ni.@async;
using ni.events;
using ni.game.gameresources.events;
using ni.ui;
using ni.serialization;
using UnityEngine;

namespace ni.game.based.ui {
    public class NIButtonBase : NIContainer {
        public delegate void onButtonPressed(NIButtonBase self);

        private onButtonPressed myActionDelegate;
        public bool myBlockRepeatedClick;
        public KeyCode myKeyCode;
        public int myTimeBetweenClicksInMilliseconds;
        /// <summary>
        /// This is the pending click job. A new click cancels and replaces it, so clicks made
        /// within the delay collapse into one.
        /// </summary>
        private FunctionJob myButtonPressedJob;
        /// <summary>
        /// This is set on a press over this button and cleared on every mouse up, so a release only
        /// counts after a press here.
        /// </summary>
        private bool myWasDown;
        /// <summary>
        /// The state starts as none, so the first setState to any other value always reaches
        /// onSetState.
        /// </summary>
        [SerializeField] private NIButtonStates myCurrentState = NIButtonStates.none;
        public string BUTTON_ACTION = string.Empty;
        private bool myEnabled = true;

        public NIButtonStates getCurrentState() {
            return myCurrentState;
        }

        public void setBlockRepeatedClick(bool blockRepeatedClick) {
            myBlockRepeatedClick = blockRepeatedClick;
        }

        public void setTimeBetweenClicks(int timeInMilliseconds) {
            myTimeBetweenClicksInMilliseconds = timeInMilliseconds;
        }

        public void addKeyCode(KeyCode keyCode) {
            myKeyCode = keyCode;
        }

        /// <summary>
        /// Listener with type onButtonPressed
        /// </summary>
        public void addListener(onButtonPressed handler) {
            myActionDelegate += handler;
        }

        public void removeListener(onButtonPressed handler) {
            myActionDelegate -= handler;
        }

        public void removeAllListeners() {
            myActionDelegate = null;
        }

        public override void serialize(JsonSerializer serializer) {
            base.serialize(serializer);
            serializer.add("buttonAction", BUTTON_ACTION);
            // The optional fields are written only when they differ from their defaults; the
            // reader supplies defaults when they are absent.
            if (myBlockRepeatedClick) {
                serializer.add("myBlockRepeatedClick", myBlockRepeatedClick);
            }
            if (myKeyCode != KeyCode.None) {
                serializer.add("myKeyCode", SerializerHelper.stringFromKeyCode(myKeyCode));
            }
        }

        protected override void _unSerializeImpl(JsonSerializer serializer, bool callOnCreate) {
            base._unSerializeImpl(serializer, false);
            BUTTON_ACTION = serializer.getString("buttonAction", string.Empty);
            myBlockRepeatedClick = serializer.getBool("myBlockRepeatedClick", false);
            myKeyCode = SerializerHelper.keyCodeFromString(serializer.getString("myKeyCode", string.Empty));
            if (callOnCreate) {
                onCreated();
            }
            // The handler cancels a still-queued click job when the button is destroyed.
            addDestroyHandler(() => {
                if (myButtonPressedJob != null) {
                    Core.jobProcessor.cancelJob(myButtonPressedJob);
                }
            });
        }

        public void setEnabled(bool isEnabled) {
            // A change of the flag moves the state to up or to disabled. The second check forces
            // disabled again if some other call moved the state away while the button was
            // disabled.
            if (myEnabled != isEnabled) {
                myEnabled = isEnabled;
                setState(isEnabled ? NIButtonStates.up : NIButtonStates.disabled);
            }
            if (!myEnabled && getCurrentState() != NIButtonStates.disabled) {
                setState(NIButtonStates.disabled);
            }
        }

        public bool isEnabled() {
            return myEnabled;
        }

        public bool isHovered() {
            return myCurrentState == NIButtonStates.hover;
        }

        public bool isPressed() {
            return myCurrentState == NIButtonStates.down;
        }

        protected virtual void onSetState(NIButtonStates previousState, NIButtonStates currentState) {
        }

        protected virtual void onBeforeClick() {
        }

        protected void setState(NIButtonStates state) {
            // Setting the current state again is ignored, so onSetState sees only real changes.
            if (myCurrentState != state) {
                var prevState = myCurrentState;
                myCurrentState = state;
                onSetState(prevState, myCurrentState);
            }
        }

        private void processKeyboard() {
            if (!myEnabled) {
                return;
            }
            if (myKeyCode != KeyCode.None && Core.windowManager.isKeyPressed(myKeyCode)) {
                // With blocking on, the button disables itself at once. processKeyboard and the
                // mouse handlers then return early, so no further clicks are queued.
                if (myBlockRepeatedClick) {
                    setEnabled(false);
                }
                createClickJob();
            }
        }

        protected override void onUpdateEvent() {
            processKeyboard();
            base.onUpdateEvent();
        }

        protected override void onMouseUp() {
            // The flag is read and then cleared first, so a release outside the button still ends
            // the press.
            var wasDown = myWasDown;
            myWasDown = false;
            // The release must land on this button's collider as the top collision. Otherwise the
            // method returns and the state is left unchanged.
            if (!myEnabled || Core.windowManager.getTopCollision().collider != getCollider()) {
                return;
            }
            if (wasDown) {
                createClickJob();
            }
            setState(NIButtonStates.hover);

        }

        private void createClickJob() {
            // The name is taken when the click is queued, not when the job runs.
            string fullName = getFullnameAsWindowControl();
            if (myButtonPressedJob != null) {
                Core.jobProcessor.cancelJob(myButtonPressedJob);
            }
            // The delay comes from setTimeBetweenClicks or the public field, and is 0 unless one
            // of them sets it.
            myButtonPressedJob = Core.jobProcessor.queueJob(myTimeBetweenClicksInMilliseconds, () => {
                WindowEvent.btnClick(this, () => {
                        // The order is fixed: disable if blocking is on, run onBeforeClick (where
                        // NICheckbox toggles), call the delegate listeners, fire the BUTTON_ACTION
                        // event if one is set, then fire "buttonClick:Any" and the name-specific
                        // event.
                        if (myBlockRepeatedClick) {
                            setEnabled(false);
                        }
                        onBeforeClick();
                        if (myActionDelegate != null) {
                            myActionDelegate(this);
                        }
                        if (!string.IsNullOrEmpty(BUTTON_ACTION)) {
                            Core.eventRouter.fireEvent(new ActionEvent(BUTTON_ACTION, this));
                        }
                        Core.eventRouter.fireEvent(new ActionEvent("buttonClick:Any", this));
                        Core.eventRouter.fireEvent(new ActionEvent("buttonClick:" + fullName, this));
                });
            }, "Button pressed");
        }

        protected override void onMouseDown() {
            // A press only counts when this button's collider is the top collision, so a control
            // lying under another one does not react.
            if (!myEnabled || Core.windowManager.getTopCollision().collider != getCollider()) {
                return;
            }
            myWasDown = true;
            setState(NIButtonStates.down);
        }

        protected override void onHoverEnter() {
            if (!myEnabled) {
                return;
            }
            setState(NIButtonStates.hover);
            Core.audioManager.playSound("mouse_in");
        }

        protected override void onHoverLeave() {
            if (!myEnabled) {
                return;
            }
            setState(NIButtonStates.up);
        }
    }
}

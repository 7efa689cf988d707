/*
 * A button whose look comes from a child OffscreenCameraTexture instead of sprites. Each state
 * change retunes the tint and sepia components on that child and moves the button down while it is
 * pressed. The editor initializer creates that child on the "CompoundButton" layer, and
 * childCanBeSetOnLayer keeps children already on that layer from being moved. Subclasses that
 * return true from needStopCamera get the offscreen camera switched off after each change: a job
 * sets myDisableCamera, and a later update turns that flag into a second job that disables the
 * camera.
 */
using ni.@async;
using ni.events;
using ni.utils.color;
using UnityEngine;

namespace ni.game.based.ui {

    [ExecuteInEditMode]
    public class NICompoundButton : NIButtonBase {

        /// <summary>
        /// This is true while the button is shifted down, so the shift is applied once and undone
        /// once.
        /// </summary>
        private bool myMovedOn1Pixel;
        private OffscreenCameraTexture myCameraTexture;
        private bool myDisableCamera;
        private FunctionJob disableCameraJob;

        protected override void onCreated() {
            base.onCreated();
            setState(NIButtonStates.up);
            registerHoverCollider(getCollider());
            (getCollider() as BoxCollider).size = new Vector3(getWindowWidth(), getWindowHeight(), 0);
        }

        public override bool childCanBeSetOnLayer(GameObject child, int layer) {
            // Returns false for children on the CompoundButton layer, so layer changes skip them.
            int myLayer = LayerMask.NameToLayer("CompoundButton");
            return child.layer != myLayer;
        }

        void correctYOnPixel(bool toMove) {
            if (!myMovedOn1Pixel && toMove)
            {
                myMovedOn1Pixel = true;
                // Moves the button down by 1/50 of a unit, which is 0.02, in local space; the else
                // branch adds it back.
                transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y - (1f / 50f), transform.localPosition.z);
            } else if (myMovedOn1Pixel && !toMove)
            {
                myMovedOn1Pixel = false;
                transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y + (1f / 50f), transform.localPosition.z);
            }
        }

        protected override void onUpdateEvent() {
            if (needStopCamera() && myCameraTexture != null) {

                // myActive follows isActiveDeeply. When the button becomes active and a disable
                // job exists, that job is cancelled and the camera is re-enabled; in either case a
                // fresh disable is scheduled with a delay of 20.
                if (myActive != isActiveDeeply()) {
                    myActive = !myActive;
                    if (myActive) {
                        if (disableCameraJob != null) {
                            Core.jobProcessor.cancelJob(disableCameraJob);
                            myCameraTexture.getCamera().enabled = true;
                        }
                        disableCameraJob = Core.jobProcessor.queueJob(20, () => { myDisableCamera = true; }, "off camera");
                    }
                }
            }
            base.onUpdateEvent();
            // While myDisableCamera stays set, each update queues another disabling job, until one
            // of those jobs runs and clears the flag.
            if (needStopCamera() && myDisableCamera) {
                disableCameraJob = Core.jobProcessor.queueJob(20, () => {
                    myCameraTexture.getCamera().enabled = false;
                    myDisableCamera = false;
                }, "off camera");
            }
        }

        protected virtual bool needStopCamera() {
            return false;
        }

        private bool myActive;

        protected override void onSetState(NIButtonStates previousState, NIButtonStates currentState) {
            if (disableCameraJob != null) {
                Core.jobProcessor.cancelJob(disableCameraJob);
            }
            // The child is looked up on every change, so it must exist under the name
            // "OffscreenCameraTexture". Its camera is re-enabled so it renders the new look.
            myCameraTexture = getChildByName<OffscreenCameraTexture>("OffscreenCameraTexture");
            myCameraTexture.getCamera().enabled = true;
            myCameraTexture.myTextureSizeX = 200;
            myCameraTexture.myTextureSizeY = 200;
            myCameraTexture.applyModifications();
            VellaLioOtherSepiaShader sepiaShader = getChildByName<VellaLioOtherSepiaShader>("OffscreenCameraTexture");
            VellaLioOtherTintShader tintShader = getChildByName<VellaLioOtherTintShader>("OffscreenCameraTexture");
            // The Camera is taken from the object that holds the tint component.
            Camera camera = tintShader.gameObject.GetComponent<Camera>();
            camera.nearClipPlane = 0;

            // Up and hover differ only in tint intensity, 0 versus 0.2. Down uses a black tint at
            // 0.3 and moves the button down. Disabled uses the hex tint at 0.6 with sepia on.
            if (currentState == NIButtonStates.up) {
                tintShader._Tint = new Color(1, 1, 1, 0f);
                tintShader._Intensity = 0.0f;
                sepiaShader.enabled = false;
                correctYOnPixel(false);
            } else if (currentState == NIButtonStates.hover) {
                tintShader._Tint = new Color(1, 1, 1, 0f);
                tintShader._Intensity = 0.2f;
                sepiaShader.enabled = false;
                correctYOnPixel(false);
            } else if (currentState == NIButtonStates.down) {
                tintShader._Tint = new Color(0, 0, 0, 0f);
                tintShader._Intensity = 0.3f;
                sepiaShader.enabled = false;
                correctYOnPixel(true);
            } else if (currentState == NIButtonStates.disabled) {
                tintShader._Tint = ColorUtil.fromHex("684A4A");
                tintShader._Intensity = 0.6f;
                sepiaShader.enabled = true;
                correctYOnPixel(false);
            }
                tintShader.updateShader();
                if (needStopCamera()) {
                    disableCameraJob = Core.jobProcessor.queueJob(20, () => { myDisableCamera = true; }, "off camera");
                }
        }

        public void _editor_initialize_NICompoundButton() {
            // Builds the child: a 0.5 by 0.5 offscreen texture rendered at 200 by 200 on the
            // CompoundButton layer, placed at z -1 under this button, followed by a call to
            // explicitOnCreated.
            OffscreenCameraTexture newChild = createObject<OffscreenCameraTexture>();
            newChild.addComponent<VellaLioOtherSepiaShader>();
            newChild.addComponent<VellaLioOtherTintShader>();

            newChild.mySizeX = 0.5f;
            newChild.mySizeY = 0.5f;

            newChild.myTextureSizeX = 200;
            newChild.myTextureSizeY = 200;
            newChild.layerName = "CompoundButton";
            newChild._onCreated();
            this.addChild(newChild);
            newChild.transform.localPosition = new Vector3(0, 0, -1);
            newChild.addComponent<VellaLioOtherTintShader>();
            explicitOnCreated();
        }
    }
}

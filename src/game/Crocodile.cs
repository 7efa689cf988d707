/*
 * A crocodile that walks along its path with a main clip and a second clip attached to it that
 * surfaces now and then. While the second clip is hidden, each updateFace has a small chance to
 * show it for a random number of seconds; while shown, it copies the main clip's sequence, follows
 * pause state and hides once its time has passed.
 */
using ni;
using game.ee;
using game.ee.components;
using game.ee.systems;
using ni.ai.b3;
using ni.animation;
using ni.@async;
using ni.game.based;
using ni.game.based.flash;
using ni.time;
using ni.utils.math;
using UnityEngine;

namespace game
{
    public class Crocodile : Person
    {
        FlashMovieClip myFaceUP;
        private float myTimeToHide;
        public Crocodile()
        {
        }
        protected override void onCreated()
        {
            myFaceComponent.myFace = createObject<FlashMovieClip>();
            (myFaceComponent.myFace as FlashMovieClip).setFromResource("Prefabs/Units/Animals/Croco_2/Croco_2");
            (myFaceComponent.myFace as FlashMovieClip).setSequence("run");

            base.onCreated();
            // The layer is set before the second clip is created and attached, so that clip is not
            // moved by this call.
            BaseObject.setLayerDeep(this.transform, LayerMask.NameToLayer("Offscreen"));
            myFaceUP = createObject<FlashMovieClip>();
            myFaceUP.setFromResource("Prefabs/Units/Animals/Croco_1/Croco_1");
            myFaceComponent.myFace.addChild(myFaceUP);
            myFaceUP.setActive(false);
            myFaceUP.transform.SetLocalZ(-2);
            myFaceComponent.myFace.transform.localPosition = new Vector3(-0.57f, 0.6f, 0);
        }

        public override void unParking(Vector3 position)
        {
            base.unParking(position);

        }

        protected override void onResetEvent()
        {
            base.onResetEvent();

            myPathFollowerComponent.mySpeed = 1.75f / 1200;
            myAnimatioComponent.mySetAnimation = "walk";
            myPathFollowerComponent.myWalkMoving = true;
        }

        protected override void updateFace()
        {
            base.updateFace();

            // Distance to the target: within ZOrderCorrectorSystem.myDistance the calculated
            // orientation is kept as the set one, farther away it is converted.
            Vector2 v = new Vector2(myTargetComponent.myTarget.x - myTransformComponent.myTransform.position.x, myTargetComponent.myTarget.y - myTransformComponent.myTransform.position.y);

            ZOrderCorrectorSystem.calculateOrientation(myTargetComponent.myTarget, myTransformComponent, myOrientationComponent);

            if (v.magnitude < ZOrderCorrectorSystem.myDistance)
            {
                myOrientationComponent.mySetOrientation = myOrientationComponent.myOrientation;
            }
            else
            {
                myOrientationComponent.convertOrientation();
            }
            if (!myFaceUP.isActiveDeeply())
            {
                // Only rolls of 9996 to 9999 pass, about 4 in 10000 per update, and never while
                // paused. The clip then stays for 2 plus 0 to 14 seconds of real time.
                if (!TimeManager.isPaused && NIMathUtils.rndInt() % 10000 > 9995)
                {
                    myFaceUP.setActive(true);
                    myTimeToHide = TimeManager.getRealtimeSinceStartup(true) + 2.0f + (NIMathUtils.rndInt() % 15);
                    this._setSortingOrderWithCaching(-30001);
                    myFaceUP._setSortingOrderWithCaching(-30001);
                }
            }
            else
            {
                // While paused in gameplay the clip is frozen and the hide time is not checked;
                // real time keeps running, so it can hide on the first unpaused update.
                if (TimeManager.isPaused && EgyptAnimationSystem.myIsGameplay)
                {
                    myFaceUP.getGAFClip().pause();
                }
                else
                {
                    // The sequence is copied every update so the two clips stay in step, and both
                    // keep the sorting order -30001 while shown.
                    string seq = (myFaceComponent.myFace as FlashMovieClip).getCurrentSequence();
                    myFaceUP.setSequence(seq);
                    myFaceUP.getGAFClip().play();
                    this._setSortingOrderWithCaching(-30001);
                    myFaceUP._setSortingOrderWithCaching(-30001);
                    if (myFaceUP.isActiveDeeply() && myTimeToHide < TimeManager.getRealtimeSinceStartup(true))
                    {
                        myFaceUP.setActive(false);
                    }
                }
            }
        }
    }
}

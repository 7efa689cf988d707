/*
 * Drives each moving entity's animated face clip. The path follower's moving and walk flags choose
 * a "walk" or "run" animation. The clip's sequence is rebuilt only when the animation or
 * orientation has changed. The clip is paused or resumed to follow the game's time pause. The
 * myPlay flag records the clip's state, so play and pause are called only when that state changes.
 */
using System;
using UnityEngine;
using ni.ee.systems;
using ni.ee;
using ni.ee.components;
using ni.game.based.flash;
using ni.time;
using game.ee.components;

namespace game.ee.systems
{
    public class EgyptAnimationSystem : IteratingSystem
    {
        /// <summary>
        /// Static and shared by every instance; pausing the clip only happens while this is true,
        /// so outside gameplay a paused TimeManager leaves clips running.
        /// </summary>
        public static bool myIsGameplay = false;

        public EgyptAnimationSystem() : base( Group.all( new Type[] {
                                                    typeof( TransformComponent ),
                                                    typeof( TargetComponent ),
                                                    typeof( PathFollowerComponent )
                                                    }).get() )
        {
        }

        override protected void processEntity( Entity entity, float deltaTime )
        {
            OrientationComponent oc = entity.getComponent<OrientationComponent>( OrientationComponent.index );
            AnimationComponent ac = entity.getComponent<AnimationComponent>( AnimationComponent.index );
            var fc = entity.getComponent<FaceComponent>( FaceComponent.index );
            PathFollowerComponent pfc = entity.getComponent<PathFollowerComponent>( PathFollowerComponent.index );

            // A moving entity gets "walk" when myWalkMoving is set and "run" otherwise; a stopped
            // entity keeps whatever mySetAnimation already holds.
            if ( pfc.myMoving )
            {
                if ( pfc.myWalkMoving )
                {
                    ac.mySetAnimation = "walk";
                }
                else
                {
                    ac.mySetAnimation = "run";
                }
            }

            FlashMovieClip flashFace = fc.myFace as FlashMovieClip;

            if (flashFace != null && flashFace.isActiveDeeply() )
            {

                // The sequence is reset only on a change, which avoids restarting the clip every
                // frame; setup runs before the name is built, so the name reads myOrientation
                // after setup.
                if ( ( oc.myOrientation != oc.mySetOrientation ) || ( ac.myAnimation != ac.mySetAnimation ) )
                {
                    oc.setup();
                    ac.myAnimation = ac.mySetAnimation;
                    // The sequence name is animation, tool and orientation concatenated; with
                    // animation "walk" and orientation 3, the name starts with "walk" and ends
                    // with "3".
                    flashFace.setSequence( ac.myAnimation + ac.myTool + oc.myOrientation );
                }

                // The early return skips the resume step below, so a paused game keeps the clip
                // paused on every following frame.
                if ( TimeManager.isPaused && myIsGameplay )
                {
                    if ( ac.myPlay )
                    {
                        flashFace.getGAFClip().pause();
                        ac.myPlay = false;
                    }
                    return;
                }

                if ( ! ac.myPlay )
                {
                    flashFace.getGAFClip().play();
                    ac.myPlay = true;
                }
            }
        }

        /// <summary>
        /// Runs the per-entity logic once for a single entity, outside normal iteration, with a
        /// delta time of zero.
        /// </summary>
        public void _processEntity( Entity entity )
        {
            processEntity( entity, 0.0f );
        }
    }
}

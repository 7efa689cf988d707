/*
 * Positions the face holder of each moving entity every frame. It first clears the holder's local
 * offset, then reads its world position and truncates x and y to two decimals. Finally it shifts y
 * down by 0.07 for orientations 1 and 7 and up by 0.07 for all others.
 */
using System;
using UnityEngine;
using ni.ee.systems;
using ni.ee;
using ni.ee.components;
using game.ee.components;
using ni.core;

namespace game.ee.systems
{
    public class GAFFaceUpdateSystem : IteratingSystem
    {
        public GAFFaceUpdateSystem() : base( Group.all( new Type[] {
                                                    typeof( TransformComponent ),
                                                    typeof( TargetComponent ),
                                                    typeof( PathFollowerComponent )
                                                    }).get() )
        {
        }

        override protected void processEntity( Entity entity, float deltaTime )
        {
            PathFollowerComponent pfc = entity.getComponent<PathFollowerComponent>( PathFollowerComponent.index );

            if ( ! pfc.myMoving )
                return;

            OrientationComponent oc = entity.getComponent<OrientationComponent>( OrientationComponent.index );
            FaceComponent fc = entity.getComponent<FaceComponent>( FaceComponent.index );

            // reset face position
            fc.myFaceHolder.transform.localPosition = Vector3.zero;

            // Because localPosition was just zeroed, this world position is the parent's position,
            // so the 0.07 shift never accumulates across frames.
            float xpos = fc.myFaceHolder.transform.position.x;
            float ypos = fc.myFaceHolder.transform.position.y;

            // fix precision
            int xInt = (int) ( xpos * 100 );
            int yInt = (int) ( ypos * 100 );
            // The int cast truncates toward zero: 1.239 becomes 123 and then 1.23, and -1.239
            // becomes -1.23.
            xpos = xInt / 100.0f;
            ypos = yInt / 100.0f;

            // face position adjustment
            if (( oc.myOrientation == 1 ) || ( oc.myOrientation == 7 ))
            {
                // Orientations 1 and 7 lower the face by 0.07; every other orientation raises it
                // by 0.07, so a change of orientation moves the face 0.14 in total.
                ypos -= 0.07f;
            }
            else
            {
                ypos += 0.07f;
            }

            fc.myFaceHolder.transform.position = new Vector3( xpos, ypos, fc.myFaceHolder.transform.position.z );
        }

        /// <summary>
        /// Applies the adjustment once to one entity, with a delta time of zero.
        /// </summary>
        public void _processEntity( Entity entity )
        {
            processEntity( entity, 0.0f );
        }
    }
}

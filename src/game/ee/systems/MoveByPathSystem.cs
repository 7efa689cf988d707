/*
 * Moves each moving entity along its checkpoint list. Each frame the entity's target is set to the
 * current checkpoint. Movement is capped at a speed-based step length. Once the move direction is
 * shorter than myDistance, the checkpoint index advances. The result is added to the transform's x
 * and y, leaving z unchanged.
 */
using System;
using UnityEngine;
using ni.ee.systems;
using ni.ee;
using ni.ee.components;
using game.ee.components;
using ni.time;

namespace game.ee.systems
{
    public class MoveByPathSystem : IteratingSystem
    {
        /// <summary>
        /// Half of the smallest worker target distance; it is the threshold for counting a
        /// checkpoint as reached.
        /// </summary>
        public static float myDistance = EgyptSourcesConstants.WorkerTargetSmallestDistance / 2.0f;

        public MoveByPathSystem() : base( Group.all( new Type[] {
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

            TargetComponent targetComponent = entity.getComponent<TargetComponent>( TargetComponent.index );

            // A count greater than the current index means a checkpoint remains; past the end, the
            // target keeps its last value.
            if ( pfc.myCheckpoints.Count > pfc.myCurrentCheckpoint )
            {
                targetComponent.myTarget = pfc.myCheckpoints[ pfc.myCurrentCheckpoint ].myPoint;
            }

            // The step length is speed scaled by frame time times 60: a speed of 0.02 with a frame
            // time of 1/60 gives a 0.02-unit step.
            float magnitude = pfc.mySpeed * TimeManager.deltaTime * 60;

            Vector2 tmpNorm = pfc.myMoveDirection.normalized * magnitude;

            Vector2 vel = pfc.myMoveDirection;

            // The move is clamped to the step length; a shorter direction vector is used whole, so
            // the entity does not overshoot.
            if ( vel.sqrMagnitude > tmpNorm.sqrMagnitude )
                vel = tmpNorm;

            // myMoveDirection serves as both the direction and the remaining distance; its length
            // decides whether the checkpoint is reached.
            if ( pfc.myMoveDirection.magnitude < myDistance )
            {
                if ( pfc.myCheckpoints.Count > pfc.myCurrentCheckpoint )
                {
                    pfc.myCurrentCheckpoint++;
                    if ( pfc.myCheckpoints.Count > pfc.myCurrentCheckpoint )
                    {
                        targetComponent.myTarget = pfc.myCheckpoints[ pfc.myCurrentCheckpoint ].myPoint;
                    }
                }
                else
                {
                    // With no checkpoints left, the whole remaining direction is applied, which
                    // places the entity on its final point.
                    vel = pfc.myMoveDirection;
                }
            }

            TransformComponent tc = entity.getComponent<TransformComponent>( TransformComponent.index );
            float xpos = tc.myTransform.position.x + vel.x;
            float ypos = tc.myTransform.position.y + vel.y;
            tc.myTransform.position = new Vector3( xpos, ypos, tc.myTransform.position.z );
        }

        /// <summary>
        /// Moves one entity once with a delta time of zero; the step length comes from
        /// TimeManager.deltaTime, not from this argument.
        /// </summary>
        public void _processEntity( Entity entity )
        {
            processEntity( entity, 0.0f );
        }
    }
}

/*
 * Path-following state for an entity: the checkpoint list with its current index, the speeds, the
 * requested move direction and a start delay. Behaviour-tree nodes fill it through
 * prepareCheckpoints, MoveMode and MoveByPath.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using game.features;
using ni.ee;
using ni.utils.debug;
using UnityEngine;

namespace game.ee
{
    public class PathFollowerComponent : EntityComponent
    {
        public static int index = ComponentType.getFor(typeof(PathFollowerComponent)).getIndex();

        public bool myWalkMoving;
        public float myWalkSpeed = EgyptSourcesConstants.WorkerSpeed / 12f;
        public float myRunSpeed = EgyptSourcesConstants.WorkerSpeed;
        public float mySpeed = EgyptSourcesConstants.WorkerSpeed;
        public List<EgyptPathNode> myCheckpoints = new List<EgyptPathNode>();
        public int myCurrentCheckpoint;
        public bool myMoving;
        public Vector2 myMoveDirection;
        /// <summary>
        /// Absolute realtime that MoveByPath compares with the clock. Movement waits while this
        /// lies in the future, so setMovingDelay(0) lifts any delay.
        /// </summary>
        public float myMovingDelayingTillTime;

        public void setMovingDelay(float delay)
        {
            myMovingDelayingTillTime = delay;
        }
        
        /// <summary>
        /// Keeps the given list itself, not a copy, and pads a one-node path by repeating its last
        /// node. For example, [A] becomes [A, A], the index is set to 1, and A is returned as the
        /// first target.
        /// </summary>
        public Vector3 prepareCheckpoints(List<EgyptPathNode> newCheckpoints)
        {
            Guard.NullArgument(newCheckpoints, "newCheckpoints");
            
            myCheckpoints = newCheckpoints;
            while (myCheckpoints.Count < 2)
            {
                myCheckpoints.Add(myCheckpoints[myCheckpoints.Count - 1]);
            }
            
            myCurrentCheckpoint = 1;
            return myCheckpoints[myCurrentCheckpoint].myPoint;
        }
    }
}

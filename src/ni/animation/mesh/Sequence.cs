namespace ni.animation.mesh
{
using UnityEngine;

/*
 * Container for sequence of frames and fps
 */
public class Sequence
{
    public int myIndex;
    public int myFPS;
    public Frame[] myFrames;
}
}

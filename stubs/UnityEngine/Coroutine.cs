// Stand-in for the Unity engine: a running coroutine (what StartCoroutine returns), only the members the
// game calls. It waits a frame on null or any other value, until the end of the frame on WaitForEndOfFrame,
// runs a yielded IEnumerator to its end before going on, and waits for a yielded Coroutine to finish.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine {
	public sealed class Coroutine : YieldInstruction {
		private static List<Coroutine> myRunning = new List<Coroutine>();

		private MonoBehaviour myOwner;
		private Stack<IEnumerator> myStack = new Stack<IEnumerator>();
		private bool myDone;
		private int myResumeFrame;
		private bool myAtEndOfFrame;
		private Coroutine myWaitFor;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine) {
			myOwner = owner;
			myStack.Push(routine);
			myRunning.Add(this);
		}

		// Runs until the next yield.
		internal void step() {
			while (!myDone) {
				IEnumerator top = myStack.Peek();
				bool more;
				try {
					more = top.MoveNext();
				} catch (Exception e) {
					Debug.LogException(e);
					myDone = true;
					return;
				}
				if (!more) {
					myStack.Pop();
					myDone = myStack.Count == 0;
					continue;
				}
				object current = top.Current;
				if (current is IEnumerator) {
					myStack.Push((IEnumerator)current);
					continue;
				}
				if (current is Coroutine) {
					myWaitFor = (Coroutine)current;
					if (!myWaitFor.myDone) {
						return;
					}
					myWaitFor = null;
					continue;
				}
				myAtEndOfFrame = current is WaitForEndOfFrame;
				myResumeFrame = Time.frameCount + 1;
				return;
			}
		}

		internal static void stopAll(MonoBehaviour owner) {
			foreach (Coroutine c in myRunning) {
				if (ReferenceEquals(c.myOwner, owner)) {
					c.myDone = true;
				}
			}
		}

		// Called by EngineLoop after Update.
		internal static void resumeWaiting() {
			foreach (Coroutine c in myRunning.ToArray()) {
				if (c.myDone || c.myAtEndOfFrame) {
					continue;
				}
				if (c.myWaitFor != null) {
					if (c.myWaitFor.myDone) {
						c.myWaitFor = null;
						c.step();
					}
				} else if (Time.frameCount >= c.myResumeFrame) {
					c.step();
				}
			}
		}

		// Called by EngineLoop at the end of the frame.
		internal static void resumeAtEndOfFrame() {
			foreach (Coroutine c in myRunning.ToArray()) {
				if (!c.myDone && c.myAtEndOfFrame) {
					c.myAtEndOfFrame = false;
					c.step();
				}
			}
			myRunning.RemoveAll(c => c.myDone);
		}
	}
}

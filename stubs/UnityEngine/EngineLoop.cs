// Stand-in for the Unity engine: the host's side of the stand-in, not a type of the engine. The player (the
// host program) sets the monitor and window sizes and the frame step, feeds input, and runs the frames with it.
using System.Collections.Generic;

namespace UnityEngine {
	public static class EngineLoop {
		// Key events waiting for the next frame's OnGUI.
		private static List<Event> myEvents = new List<Event>();

		public static void SetDisplaySize(int width, int height) {
			Display.main.myWidth = width;
			Display.main.myHeight = height;
		}

		public static void SetScreenSize(int width, int height) {
			Screen.myWidth = width;
			Screen.myHeight = height;
			Screen.restoreFullScreen();
		}

		// Seconds per frame; Time.deltaTime is always this.
		public static void SetFrameStep(float seconds) {
			Time.step = seconds;
		}

		// Screen pixels from the bottom left corner.
		public static void SetMousePosition(float x, float y) {
			Input.setMousePosition(new Vector3(x, y, 0f));
		}

		// Held from the next frame on, until released.
		public static void SetMouseButton(int button, bool held) {
			Input.setMouseButton(button, held);
		}

		// The wheel axis of the next frame.
		public static void ScrollWheel(float amount) {
			Input.scroll(amount);
		}

		public static void KeyDown(KeyCode key) {
			myEvents.Add(new Event { type = EventType.KeyDown, keyCode = key });
		}

		public static void KeyUp(KeyCode key) {
			myEvents.Add(new Event { type = EventType.KeyUp, keyCode = key });
		}

		// Input.inputString of the next frame.
		public static void Type(string text) {
			Input.type(text);
		}

		public static GameObject[] GetRootGameObjects() {
			List<GameObject> roots = new List<GameObject>();
			foreach (GameObject go in GameObject.all) {
				if (!go.myIsDestroyed && go.transform.parent == null) {
					roots.Add(go);
				}
			}
			return roots.ToArray();
		}

		// One frame: time and input, Start, FixedUpdate and the physics step, Update, coroutines, LateUpdate,
		// OnGUI for each key event and once more to draw, end-of-frame coroutines, then the resolution change
		// and the objects to destroy.
		public static void RunFrame() {
			Time.advance();
			Input.beginFrame();
			List<Event> events = new List<Event>(myEvents);
			myEvents.Clear();

			MonoBehaviour.runStart();
			MonoBehaviour.runMessage("FixedUpdate");
			Rigidbody.simulate(Time.step);
			MonoBehaviour.runStart();
			MonoBehaviour.runMessage("Update");
			Coroutine.resumeWaiting();
			MonoBehaviour.runMessage("LateUpdate");
			foreach (Event e in events) {
				Event.current = e;
				MonoBehaviour.runMessage("OnGUI");
			}
			Event.current = new Event { type = EventType.Repaint };
			MonoBehaviour.runMessage("OnGUI");
			Coroutine.resumeAtEndOfFrame();

			Screen.applyResolution();
			Object.destroyQueued();
			GameObject.dropDestroyed();
			MonoBehaviour.dropDestroyed();
			Input.endFrame();
		}
	}
}

// The player: makes the start scene as Unity's player would (a main orthographic camera, then the object
// holding ni.core.Launcher) and runs frames, with the repository root as the working folder.
// Without a script it runs until the game quits. With a script (the first argument) it runs the script's
// commands, one a line, and ends after the last one:
//   frames N         runs N frames;
//   click NAME       mouse down at the screen point of the centre of the collider of the active GameObject
//                    NAME (one frame), up the next frame;
//   click X Y        the same at a screen point (pixels from the bottom left corner);
//   rclick NAME, rclick X Y  the same with the right button;
//   wheel N          the wheel turned by N (Input.GetAxis("Mouse ScrollWheel"), one frame);
//   drag NAME X Y    mouse down at the centre of the collider of NAME (one frame), moved to the screen point
//                    X Y with the button held (one frame), up the next frame;
//   key KEYCODE      key down (one frame), up the next frame;
//   hold KEYCODE     key down (one frame);
//   release KEYCODE  key up (one frame);
//   type TEXT        TEXT typed (one frame);
//   tree             prints the scene: names, component types and world positions of the active objects
//                    (and what an audio source holds: clip, volume, whether it plays; the text a text mesh
//                    shows);
//   quit             ends the run.
// Blank lines and lines starting with # are skipped; each command is printed as it is run.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Threading;
using UnityEngine;

namespace player {
	public static class Player {
		private const float FrameStep = 1f / 60f;

		public static int Main(string[] args) {
			EngineLoop.SetDisplaySize(1920, 1080);
			EngineLoop.SetScreenSize(1024, 768);
			EngineLoop.SetFrameStep(FrameStep);
			makeStartScene();
			if (args.Length == 0) {
				runUntilQuit();
				return 0;
			}
			foreach (string line in File.ReadAllLines(args[0])) {
				string command = line.Trim();
				if (command.Length == 0 || command.StartsWith("#")) {
					continue;
				}
				Console.WriteLine("> " + command);
				if (!run(command)) {
					break;
				}
			}
			return 0;
		}

		// The camera of the game's scene: orthographic, 5.4 world units from the centre to the top edge (the
		// half height the game's ScreenManager sets), looking along +z from z = -10.
		private static void makeStartScene() {
			GameObject cameraObject = new GameObject("Main Camera");
			cameraObject.tag = "MainCamera";
			cameraObject.transform.position = new Vector3(0f, 0f, -10f);
			Camera camera = cameraObject.AddComponent<Camera>();
			camera.orthographic = true;
			camera.orthographicSize = 5.4f;

			GameObject launcher = new GameObject("Launcher");
			launcher.AddComponent<ni.core.Launcher>();
		}

		// Frames are paced to the frame step; the game ends the process when it quits.
		private static void runUntilQuit() {
			Stopwatch clock = Stopwatch.StartNew();
			for (long frame = 1; ; frame++) {
				EngineLoop.RunFrame();
				int ahead = (int)(frame * FrameStep * 1000 - clock.ElapsedMilliseconds);
				if (ahead > 0) {
					Thread.Sleep(ahead);
				}
			}
		}

		// False when the run ends.
		private static bool run(string command) {
			int space = command.IndexOf(' ');
			string name = space < 0 ? command : command.Substring(0, space);
			string rest = space < 0 ? string.Empty : command.Substring(space + 1).Trim();
			KeyCode key;
			switch (name) {
				case "frames":
					int count;
					if (!int.TryParse(rest, out count)) {
						Console.WriteLine("frames: not a number: " + rest);
						break;
					}
					for (int i = 0; i < count; i++) {
						EngineLoop.RunFrame();
					}
					break;
				case "click":
					click(rest, 0);
					break;
				case "rclick":
					click(rest, 1);
					break;
				case "wheel":
					float amount;
					if (!float.TryParse(rest, NumberStyles.Float, CultureInfo.InvariantCulture, out amount)) {
						Console.WriteLine("wheel: not a number: " + rest);
						break;
					}
					EngineLoop.ScrollWheel(amount);
					EngineLoop.RunFrame();
					break;
				case "drag":
					drag(rest);
					break;
				case "key":
					if (parseKey(rest, out key)) {
						EngineLoop.KeyDown(key);
						EngineLoop.RunFrame();
						EngineLoop.KeyUp(key);
						EngineLoop.RunFrame();
					}
					break;
				case "hold":
					if (parseKey(rest, out key)) {
						EngineLoop.KeyDown(key);
						EngineLoop.RunFrame();
					}
					break;
				case "release":
					if (parseKey(rest, out key)) {
						EngineLoop.KeyUp(key);
						EngineLoop.RunFrame();
					}
					break;
				case "type":
					EngineLoop.Type(rest);
					EngineLoop.RunFrame();
					break;
				case "tree":
					foreach (GameObject root in EngineLoop.GetRootGameObjects()) {
						printTree(root.transform, 0);
					}
					break;
				case "quit":
					return false;
				default:
					Console.WriteLine("unknown command: " + command);
					break;
			}
			return true;
		}

		private static bool parseKey(string text, out KeyCode key) {
			if (Enum.TryParse(text, true, out key)) {
				return true;
			}
			Console.WriteLine("unknown key code: " + text);
			return false;
		}

		// "X Y" is a screen point; anything else names a GameObject.
		private static void click(string target, int button) {
			string[] parts = target.Split(' ');
			float x, y;
			if (parts.Length != 2 || !float.TryParse(parts[0], NumberStyles.Float, CultureInfo.InvariantCulture, out x) || !float.TryParse(parts[1], NumberStyles.Float, CultureInfo.InvariantCulture, out y)) {
				Collider collider = findCollider(target);
				if (collider == null) {
					Console.WriteLine("click: no active GameObject named '" + target + "' with an enabled collider");
					return;
				}
				Vector3 point = Camera.main.WorldToScreenPoint(collider.bounds.center);
				x = point.x;
				y = point.y;
				Console.WriteLine("click: '" + target + "' at " + format(x) + " " + format(y));
			}
			EngineLoop.SetMousePosition(x, y);
			EngineLoop.SetMouseButton(button, true);
			EngineLoop.RunFrame();
			EngineLoop.SetMouseButton(button, false);
			EngineLoop.RunFrame();
		}

		private static void drag(string args) {
			string[] parts = args.Split(' ');
			float x, y;
			if (parts.Length < 3 || !float.TryParse(parts[parts.Length - 2], NumberStyles.Float, CultureInfo.InvariantCulture, out x) || !float.TryParse(parts[parts.Length - 1], NumberStyles.Float, CultureInfo.InvariantCulture, out y)) {
				Console.WriteLine("drag: NAME X Y expected: " + args);
				return;
			}
			string target = string.Join(" ", parts, 0, parts.Length - 2);
			Collider collider = findCollider(target);
			if (collider == null) {
				Console.WriteLine("drag: no active GameObject named '" + target + "' with an enabled collider");
				return;
			}
			Vector3 point = Camera.main.WorldToScreenPoint(collider.bounds.center);
			Console.WriteLine("drag: '" + target + "' from " + format(point.x) + " " + format(point.y));
			EngineLoop.SetMousePosition(point.x, point.y);
			EngineLoop.SetMouseButton(0, true);
			EngineLoop.RunFrame();
			EngineLoop.SetMousePosition(x, y);
			EngineLoop.RunFrame();
			EngineLoop.SetMouseButton(0, false);
			EngineLoop.RunFrame();
		}

		// The first in scene order.
		private static Collider findCollider(string name) {
			List<Transform> open = new List<Transform>();
			foreach (GameObject root in EngineLoop.GetRootGameObjects()) {
				open.Add(root.transform);
			}
			for (int i = 0; i < open.Count; i++) {
				GameObject go = open[i].gameObject;
				if (!go.activeSelf) {
					continue;
				}
				if (go.name == name) {
					Collider collider = go.GetComponent<Collider>();
					if (collider != null && collider.enabled) {
						return collider;
					}
				}
				for (int c = 0; c < open[i].childCount; c++) {
					open.Insert(i + 1 + c, open[i].GetChild(c));
				}
			}
			return null;
		}

		private static void printTree(Transform t, int depth) {
			GameObject go = t.gameObject;
			string indent = new string(' ', depth * 2);
			if (!go.activeSelf) {
				Console.WriteLine(indent + go.name + " (inactive)");
				return;
			}
			List<string> types = new List<string>();
			foreach (Component c in go.GetComponents<Component>()) {
				AudioSource source = c as AudioSource;
				if (source != null) {
					// Nothing is heard, so the tree tells what a source holds.
					types.Add("AudioSource(" + (source.clip != null ? source.clip.name : "no clip") + ", volume " + format(source.volume) + (source.isPlaying ? ", playing" : "") + ")");
				} else if (c is TextMesh) {
					// Nothing is drawn, so the tree tells the text.
					types.Add("TextMesh(\"" + ((TextMesh)c).text.Replace("\n", "\\n") + "\")");
				} else if (!(c is Transform)) {
					types.Add(c.GetType().Name);
				}
			}
			Vector3 p = t.position;
			Console.WriteLine(indent + go.name + " [" + string.Join(", ", types) + "] (" + format(p.x) + ", " + format(p.y) + ", " + format(p.z) + ")");
			for (int i = 0; i < t.childCount; i++) {
				printTree(t.GetChild(i), depth + 1);
			}
		}

		private static string format(float value) {
			return value.ToString("0.##", CultureInfo.InvariantCulture);
		}
	}
}

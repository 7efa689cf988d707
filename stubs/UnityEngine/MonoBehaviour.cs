// Stand-in for the Unity engine: the base of scripts, only the members the game calls. As in the engine,
// its messages (Awake, OnEnable, Start, Update, ...) are methods of any visibility found by name; an
// exception thrown by one is logged and the frame goes on.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine {
	public class MonoBehaviour : Behaviour {
		// Every live behaviour in the order it was added; destroyed ones are dropped at the end of the frame.
		private static List<MonoBehaviour> myAll = new List<MonoBehaviour>();
		private static Dictionary<Type, Dictionary<string, MethodInfo>> myMessages = new Dictionary<Type, Dictionary<string, MethodInfo>>();

		internal bool myAwoken;
		internal bool myStarted;

		public Coroutine StartCoroutine(IEnumerator routine) {
			Coroutine coroutine = new Coroutine(this, routine);
			coroutine.step();
			return coroutine;
		}

		internal static void register(MonoBehaviour behaviour) {
			myAll.Add(behaviour);
		}

		// Awake, then OnEnable when enabled.
		internal void awake() {
			myAwoken = true;
			sendMessage("Awake");
			if (enabled && !myIsDestroyed && myGameObject.activeInHierarchy) {
				sendMessage("OnEnable");
			}
		}

		internal override void onEnabledChanged() {
			if (myAwoken && !myIsDestroyed && myGameObject.activeInHierarchy) {
				sendMessage(enabled ? "OnEnable" : "OnDisable");
			}
		}

		internal void stopCoroutines() {
			Coroutine.stopAll(this);
		}

		internal override void resetForClone() {
			myAwoken = false;
			myStarted = false;
		}

		internal override void sendDestroy() {
			stopCoroutines();
			if (myAwoken) {
				sendMessage("OnDestroy");
			}
			base.sendDestroy();
		}

		internal override void destroyNow() {
			if (!myIsDestroyed && myAwoken && enabled && myGameObject.activeInHierarchy) {
				stopCoroutines();
				sendMessage("OnDisable");
			}
			base.destroyNow();
		}

		// Calls the message if this behaviour's class has it. A message returning IEnumerator runs as a coroutine.
		internal void sendMessage(string message, params object[] args) {
			MethodInfo method = findMessage(GetType(), message, args.Length);
			if (method == null) {
				return;
			}
			try {
				object result = method.Invoke(this, args);
				if (result is IEnumerator) {
					StartCoroutine((IEnumerator)result);
				}
			} catch (TargetInvocationException e) {
				// The trace ends at the message, as the engine shows it.
				string trace = e.InnerException.StackTrace ?? string.Empty;
				int end = trace.IndexOf("   at InvokeStub_");
				if (end < 0) {
					end = trace.IndexOf("   at System.Reflection.");
				}
				Debug.logException(e.InnerException, end < 0 ? trace : trace.Substring(0, end).TrimEnd());
			}
		}

		private static MethodInfo findMessage(Type type, string message, int parameterCount) {
			Dictionary<string, MethodInfo> messages;
			if (!myMessages.TryGetValue(type, out messages)) {
				messages = new Dictionary<string, MethodInfo>();
				myMessages[type] = messages;
			}
			MethodInfo method;
			if (!messages.TryGetValue(message, out method)) {
				for (Type t = type; method == null && t != typeof(MonoBehaviour); t = t.BaseType) {
					foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
						if (m.Name == message && m.GetParameters().Length == parameterCount && !m.IsGenericMethodDefinition) {
							method = m;
							break;
						}
					}
				}
				messages[message] = method;
			}
			return method;
		}

		// Called by EngineLoop: Start for each behaviour that is enabled and active and has not started yet.
		internal static void runStart() {
			foreach (MonoBehaviour b in myAll.ToArray()) {
				if (!b.myIsDestroyed && b.myAwoken && !b.myStarted && b.enabled && b.myGameObject.activeInHierarchy) {
					b.myStarted = true;
					b.sendMessage("Start");
				}
			}
		}

		// Called by EngineLoop: a frame message for each started, enabled and active behaviour.
		internal static void runMessage(string message) {
			foreach (MonoBehaviour b in myAll.ToArray()) {
				if (findMessage(b.GetType(), message, 0) != null && !b.myIsDestroyed && b.myStarted && b.enabled && b.myGameObject.activeInHierarchy) {
					b.sendMessage(message);
				}
			}
		}

		internal static void dropDestroyed() {
			myAll.RemoveAll(b => b.myIsDestroyed);
		}
	}
}

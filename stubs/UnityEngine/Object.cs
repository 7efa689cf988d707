// Stand-in for the Unity engine: the base of every engine object (name, identity, destruction, copies),
// only the members the game calls.
using System.Collections.Generic;

namespace UnityEngine {
	public class Object {
		private static int myLastInstanceId;
		// Objects given to Destroy, destroyed at the end of the frame that reaches their time.
		private static List<KeyValuePair<Object, float>> myDestroyQueue = new List<KeyValuePair<Object, float>>();

		private int myInstanceId;
		private string myName = string.Empty;
		internal bool myIsDestroyed;

		public Object() {
			myInstanceId = ++myLastInstanceId;
		}

		public string name {
			get { return getName(); }
			set { setName(value); }
		}

		// A component has the name of its GameObject.
		internal virtual string getName() {
			return myName;
		}

		internal virtual void setName(string value) {
			myName = value;
		}

		public int GetInstanceID() {
			return myInstanceId;
		}

		public override string ToString() {
			return name + " (" + GetType().FullName + ")";
		}

		// As in the engine, a destroyed object compares equal to null.
		public static bool operator ==(Object a, Object b) {
			bool aNull = (object)a == null || a.myIsDestroyed;
			bool bNull = (object)b == null || b.myIsDestroyed;
			if (aNull || bNull) {
				return aNull && bNull;
			}
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b) {
			return !(a == b);
		}

		public static implicit operator bool(Object o) {
			return o != null;
		}

		public static void Destroy(Object obj) {
			Destroy(obj, 0f);
		}

		public static void Destroy(Object obj, float t) {
			if (obj == null) {
				return;
			}
			myDestroyQueue.Add(new KeyValuePair<Object, float>(obj, Time.time + t));
		}

		public static void DestroyImmediate(Object obj) {
			if (obj == null) {
				return;
			}
			obj.destroyNow();
		}

		// There are no scene loads in the stand-in, so this only marks the object.
		public static void DontDestroyOnLoad(Object target) {
			GameObject go = target as GameObject;
			if (target is Component) {
				go = ((Component)target).gameObject;
			}
			if (go != null) {
				go.myDontDestroyOnLoad = true;
			}
		}

		public static T Instantiate<T>(T original) where T : Object {
			Dictionary<Object, Object> copies = new Dictionary<Object, Object>();
			if (original is GameObject) {
				((GameObject)(Object)original).cloneHierarchy(copies);
				return (T)copies[original];
			}
			if (original is Component) {
				((Component)(Object)original).gameObject.cloneHierarchy(copies);
				return (T)copies[original];
			}
			Object clone = original.cloneObject();
			clone.name = original.name + "(Clone)";
			return (T)clone;
		}

		// A shallow copy with its own identity.
		internal Object cloneObject() {
			Object clone = (Object)MemberwiseClone();
			clone.myInstanceId = ++myLastInstanceId;
			clone.myIsDestroyed = false;
			return clone;
		}

		internal virtual void destroyNow() {
			myIsDestroyed = true;
		}

		// Called by EngineLoop at the end of each frame.
		internal static void destroyQueued() {
			List<KeyValuePair<Object, float>> due = new List<KeyValuePair<Object, float>>();
			for (int i = 0; i < myDestroyQueue.Count; i++) {
				if (myDestroyQueue[i].Value <= Time.time) {
					due.Add(myDestroyQueue[i]);
					myDestroyQueue.RemoveAt(i);
					i--;
				}
			}
			foreach (KeyValuePair<Object, float> entry in due) {
				if (!entry.Key.myIsDestroyed) {
					entry.Key.destroyNow();
				}
			}
		}
	}
}

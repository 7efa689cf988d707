// Stand-in for the Unity engine: the base of everything attached to a GameObject, only the members the
// game calls.
using System;
using System.Collections.Generic;

namespace UnityEngine {
	public class Component : Object {
		internal GameObject myGameObject;

		public GameObject gameObject {
			get {
				checkAlive();
				return myGameObject;
			}
		}

		public Transform transform {
			get {
				checkAlive();
				return myGameObject.transform;
			}
		}

		public string tag {
			get { return gameObject.tag; }
			set { gameObject.tag = value; }
		}

		internal override string getName() {
			return myGameObject != null ? myGameObject.name : base.getName();
		}

		internal override void setName(string value) {
			if (myGameObject != null) {
				myGameObject.name = value;
			} else {
				base.setName(value);
			}
		}

		public T GetComponent<T>() {
			return gameObject.GetComponent<T>();
		}

		public Component GetComponent(Type type) {
			return gameObject.GetComponent(type);
		}

		public T[] GetComponentsInChildren<T>() {
			return gameObject.GetComponentsInChildren<T>(false);
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive) {
			return gameObject.GetComponentsInChildren<T>(includeInactive);
		}

		// This object and its ancestors, active ones only.
		public Component[] GetComponentsInParent(Type t) {
			List<Component> found = new List<Component>();
			for (Transform p = transform; p != null; p = p.myParent) {
				GameObject go = p.myGameObject;
				if (!go.activeInHierarchy) {
					continue;
				}
				foreach (Component c in go.components) {
					if (t.IsInstanceOfType(c)) {
						found.Add(c);
					}
				}
			}
			return found.ToArray();
		}

		internal void checkAlive() {
			if (myIsDestroyed) {
				throw new MissingReferenceException("The object of type '" + GetType().Name + "' has been destroyed but you are still trying to access it.");
			}
		}

		// Hooks for the engine's own components: after AddComponent (or a copy by Instantiate) and when
		// destroyed.
		internal virtual void onAdded() {
		}

		internal virtual void onRemoved() {
		}

		// A copy made by Instantiate starts as a new component.
		internal virtual void resetForClone() {
		}

		// OnDestroy for behaviours; the component is marked destroyed by the caller.
		internal virtual void sendDestroy() {
			onRemoved();
		}

		internal override void destroyNow() {
			if (myIsDestroyed) {
				return;
			}
			sendDestroy();
			myGameObject.removeComponent(this);
			myIsDestroyed = true;
		}
	}
}

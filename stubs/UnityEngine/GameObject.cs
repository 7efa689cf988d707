// Stand-in for the Unity engine: the scene object holding a transform and components, only the members
// the game calls (plus activeInHierarchy and tag, which the engine's own lookups use).
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine {
	public sealed class GameObject : Object {
		// Every live GameObject in creation order; destroyed ones are dropped at the end of the frame.
		private static List<GameObject> myAll = new List<GameObject>();

		private List<Component> myComponents = new List<Component>();
		private Transform myTransform;
		private bool myActiveSelf = true;
		private int myLayer;
		private string myTag = "Untagged";
		internal bool myDontDestroyOnLoad;
		// Set on the root of a prefab asset: nothing under it is ever active.
		internal bool myIsAsset;

		public GameObject() : this("New Game Object") {
		}

		public GameObject(string name) {
			this.name = name;
			myTransform = new Transform();
			myTransform.myGameObject = this;
			myComponents.Add(myTransform);
			myAll.Add(this);
		}

		public GameObject(string name, params Type[] components) : this(name) {
			foreach (Type type in components) {
				AddComponent(type);
			}
		}

		// A prefab asset: kept out of the scene, and its behaviours get no messages; copies made by
		// Instantiate are ordinary scene objects.
		internal static GameObject createAsset(string name) {
			GameObject go = new GameObject(name);
			go.myIsAsset = true;
			myAll.Remove(go);
			return go;
		}

		internal Component addAssetComponent(Type componentType) {
			Component component = (Component)createComponent(componentType);
			component.myGameObject = this;
			myComponents.Add(component);
			component.onAdded();
			return component;
		}

		internal static List<GameObject> all {
			get { return myAll; }
		}

		public Transform transform {
			get {
				checkAlive();
				return myTransform;
			}
		}

		public GameObject gameObject {
			get { return this; }
		}

		public int layer {
			get { return myLayer; }
			set { myLayer = value; }
		}

		public string tag {
			get { return myTag; }
			set { myTag = value; }
		}

		public bool activeSelf {
			get { return myActiveSelf; }
		}

		public bool activeInHierarchy {
			get {
				for (Transform t = myTransform; t != null; t = t.myParent) {
					if (!t.myGameObject.myActiveSelf || t.myGameObject.myIsAsset) {
						return false;
					}
				}
				return true;
			}
		}

		public void SetActive(bool value) {
			checkAlive();
			if (myActiveSelf == value) {
				return;
			}
			changeHierarchy(this, delegate {
				myActiveSelf = value;
			});
		}

		public T AddComponent<T>() where T : Component {
			return (T)AddComponent(typeof(T));
		}

		public Component AddComponent(Type componentType) {
			checkAlive();
			Component component = (Component)createComponent(componentType);
			// The engine's UI elements live on a RectTransform.
			if (!(myTransform is RectTransform) && (componentType.Namespace == "UnityEngine.UI" || componentType == typeof(Canvas))) {
				replaceTransform(new RectTransform());
			}
			component.myGameObject = this;
			myComponents.Add(component);
			component.onAdded();
			MonoBehaviour behaviour = component as MonoBehaviour;
			if (behaviour != null) {
				MonoBehaviour.register(behaviour);
				if (activeInHierarchy) {
					behaviour.awake();
				}
			}
			return component;
		}

		// As the engine does, a class without a parameterless constructor is made without running its own
		// constructor; the nearest base class's parameterless one initializes the object.
		private static object createComponent(Type type) {
			BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
			if (type.GetConstructor(flags, null, Type.EmptyTypes, null) != null) {
				return Activator.CreateInstance(type, true);
			}
			object component = RuntimeHelpers.GetUninitializedObject(type);
			for (Type t = type.BaseType; t != null; t = t.BaseType) {
				ConstructorInfo constructor = t.GetConstructor(flags, null, Type.EmptyTypes, null);
				if (constructor != null) {
					constructor.Invoke(component, null);
					break;
				}
			}
			return component;
		}

		public T GetComponent<T>() {
			checkAlive();
			foreach (Component c in myComponents) {
				if (c is T) {
					return (T)(object)c;
				}
			}
			return default(T);
		}

		public Component GetComponent(Type type) {
			checkAlive();
			foreach (Component c in myComponents) {
				if (type.IsInstanceOfType(c)) {
					return c;
				}
			}
			return null;
		}

		public T[] GetComponents<T>() {
			checkAlive();
			List<T> result = new List<T>();
			foreach (Component c in myComponents) {
				if (c is T) {
					result.Add((T)(object)c);
				}
			}
			return result.ToArray();
		}

		public T GetComponentInChildren<T>() {
			Component c = GetComponentInChildren(typeof(T));
			return c != null ? (T)(object)c : default(T);
		}

		// Depth first, over active objects only, as in the engine.
		public Component GetComponentInChildren(Type type) {
			checkAlive();
			List<Component> found = new List<Component>();
			collectComponents(type, false, found, true);
			return found.Count > 0 ? found[0] : null;
		}

		public T[] GetComponentsInChildren<T>() {
			return GetComponentsInChildren<T>(false);
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive) {
			checkAlive();
			List<Component> found = new List<Component>();
			collectComponents(typeof(T), includeInactive, found, false);
			T[] result = new T[found.Count];
			for (int i = 0; i < found.Count; i++) {
				result[i] = (T)(object)found[i];
			}
			return result;
		}

		internal void collectComponents(Type type, bool includeInactive, List<Component> found, bool firstOnly) {
			if (!includeInactive && !activeInHierarchy) {
				return;
			}
			foreach (Component c in myComponents) {
				if (type.IsInstanceOfType(c)) {
					found.Add(c);
					if (firstOnly) {
						return;
					}
				}
			}
			foreach (Transform child in myTransform.myChildren.ToArray()) {
				child.myGameObject.collectComponents(type, includeInactive, found, firstOnly);
				if (firstOnly && found.Count > 0) {
					return;
				}
			}
		}

		internal List<Component> components {
			get { return myComponents; }
		}

		// The first active object with this name.
		public static GameObject Find(string name) {
			foreach (GameObject go in myAll) {
				if (!go.myIsDestroyed && go.name == name && go.activeInHierarchy) {
					return go;
				}
			}
			return null;
		}

		// The first active object with this tag.
		public static GameObject FindWithTag(string tag) {
			foreach (GameObject go in myAll) {
				if (!go.myIsDestroyed && go.myTag == tag && go.activeInHierarchy) {
					return go;
				}
			}
			return null;
		}

		internal void checkAlive() {
			if (myIsDestroyed) {
				throw new MissingReferenceException("The object of type 'GameObject' has been destroyed but you are still trying to access it.");
			}
		}

		private void replaceTransform(Transform replacement) {
			Transform old = myTransform;
			replacement.myGameObject = this;
			replacement.copyFrom(old);
			replacement.myParent = old.myParent;
			replacement.myChildren = old.myChildren;
			if (old.myParent != null) {
				List<Transform> siblings = old.myParent.myChildren;
				siblings[siblings.IndexOf(old)] = replacement;
			}
			foreach (Transform child in old.myChildren) {
				child.myParent = replacement;
			}
			myComponents[myComponents.IndexOf(old)] = replacement;
			myTransform = replacement;
			old.myIsDestroyed = true;
		}

		// Runs a change of activity or parenting on root's hierarchy, then sends Awake/OnEnable to what
		// became active and OnDisable to what became inactive, parents first.
		internal static void changeHierarchy(GameObject root, Action change) {
			List<GameObject> objects = new List<GameObject>();
			root.collectHierarchy(objects);
			bool[] wasActive = new bool[objects.Count];
			for (int i = 0; i < objects.Count; i++) {
				wasActive[i] = objects[i].activeInHierarchy;
			}
			change();
			for (int i = 0; i < objects.Count; i++) {
				GameObject go = objects[i];
				if (go.myIsDestroyed) {
					continue;
				}
				bool active = go.activeInHierarchy;
				if (active && !wasActive[i]) {
					go.sendActivated();
				} else if (!active && wasActive[i]) {
					go.sendDeactivated();
				}
			}
		}

		internal void collectHierarchy(List<GameObject> objects) {
			objects.Add(this);
			foreach (Transform child in myTransform.myChildren) {
				child.myGameObject.collectHierarchy(objects);
			}
		}

		private void sendActivated() {
			foreach (Component c in myComponents.ToArray()) {
				MonoBehaviour behaviour = c as MonoBehaviour;
				if (behaviour == null || behaviour.myIsDestroyed || !activeInHierarchy) {
					continue;
				}
				if (!behaviour.myAwoken) {
					behaviour.awake();
				} else if (behaviour.enabled) {
					behaviour.sendMessage("OnEnable");
				}
			}
		}

		private void sendDeactivated() {
			foreach (Component c in myComponents.ToArray()) {
				MonoBehaviour behaviour = c as MonoBehaviour;
				if (behaviour == null || behaviour.myIsDestroyed || !behaviour.myAwoken) {
					continue;
				}
				behaviour.stopCoroutines();
				if (behaviour.enabled) {
					behaviour.sendMessage("OnDisable");
				}
			}
		}

		// OnDisable and OnDestroy go to the whole hierarchy before anything in it is marked destroyed.
		internal override void destroyNow() {
			if (myIsDestroyed) {
				return;
			}
			List<GameObject> objects = new List<GameObject>();
			collectHierarchy(objects);
			if (activeInHierarchy) {
				foreach (GameObject go in objects) {
					go.sendDeactivated();
				}
			}
			foreach (GameObject go in objects) {
				foreach (Component c in go.myComponents.ToArray()) {
					c.sendDestroy();
				}
			}
			if (myTransform.myParent != null) {
				myTransform.myParent.myChildren.Remove(myTransform);
				myTransform.myParent = null;
			}
			foreach (GameObject go in objects) {
				foreach (Component c in go.myComponents) {
					c.myIsDestroyed = true;
				}
				go.myIsDestroyed = true;
			}
		}

		internal void removeComponent(Component component) {
			myComponents.Remove(component);
		}

		// Copies this hierarchy: new objects and transforms, each other component copied member by member,
		// then the copies' references to objects inside the hierarchy are turned to the new ones. Awake and
		// OnEnable follow once the whole copy is made.
		internal GameObject cloneHierarchy(Dictionary<Object, Object> copies) {
			List<Component> cloned = new List<Component>();
			GameObject copy = cloneNode(null, copies, cloned);
			copy.name = name + "(Clone)";
			foreach (Component c in cloned) {
				remapReferences(c, copies);
			}
			List<GameObject> objects = new List<GameObject>();
			copy.collectHierarchy(objects);
			foreach (GameObject go in objects) {
				if (go.activeInHierarchy) {
					go.sendActivated();
				}
			}
			return copy;
		}

		private GameObject cloneNode(Transform parent, Dictionary<Object, Object> copies, List<Component> cloned) {
			GameObject go = new GameObject(name);
			if (myTransform is RectTransform) {
				go.replaceTransform(new RectTransform());
			}
			go.myTransform.copyFrom(myTransform);
			go.myTag = myTag;
			go.myLayer = myLayer;
			go.myActiveSelf = myActiveSelf;
			if (parent != null) {
				go.myTransform.myParent = parent;
				parent.myChildren.Add(go.myTransform);
			}
			copies[this] = go;
			copies[myTransform] = go.myTransform;
			foreach (Component c in myComponents) {
				if (c == myTransform) {
					continue;
				}
				Component clone = (Component)c.cloneObject();
				clone.myGameObject = go;
				clone.resetForClone();
				go.myComponents.Add(clone);
				copies[c] = clone;
				cloned.Add(clone);
				clone.onAdded();
				if (clone is MonoBehaviour) {
					MonoBehaviour.register((MonoBehaviour)clone);
				}
			}
			foreach (Transform child in myTransform.myChildren) {
				child.myGameObject.cloneNode(go.myTransform, copies, cloned);
			}
			return go;
		}

		// Fields of the game's own classes and of the engine's components; the engine's bases keep their state.
		private static void remapReferences(Component component, Dictionary<Object, Object> copies) {
			for (Type t = component.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType) {
				foreach (FieldInfo field in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
					object value = field.GetValue(component);
					object mapped = remapValue(value, copies);
					if (!ReferenceEquals(mapped, value)) {
						field.SetValue(component, mapped);
					}
				}
			}
		}

		// An object, or an array or list of objects, with the copied ones replaced; arrays and lists are
		// copied so the original keeps its own.
		private static object remapValue(object value, Dictionary<Object, Object> copies) {
			Object o = value as Object;
			if ((object)o != null) {
				Object mapped;
				return copies.TryGetValue(o, out mapped) ? mapped : value;
			}
			Array array = value as Array;
			if (array != null && typeof(Object).IsAssignableFrom(array.GetType().GetElementType())) {
				Array result = null;
				for (int i = 0; i < array.Length; i++) {
					object element = array.GetValue(i);
					object mapped = remapValue(element, copies);
					if (!ReferenceEquals(mapped, element)) {
						if (result == null) {
							result = (Array)array.Clone();
						}
						result.SetValue(mapped, i);
					}
				}
				return result ?? value;
			}
			System.Collections.IList list = value as System.Collections.IList;
			if (list != null && value.GetType().IsGenericType && typeof(Object).IsAssignableFrom(value.GetType().GetGenericArguments()[0])) {
				System.Collections.IList result = null;
				for (int i = 0; i < list.Count; i++) {
					object element = list[i];
					object mapped = remapValue(element, copies);
					if (!ReferenceEquals(mapped, element)) {
						if (result == null) {
							result = (System.Collections.IList)Activator.CreateInstance(value.GetType(), list);
						}
						result[i] = mapped;
					}
				}
				return result ?? value;
			}
			return value;
		}

		// Called by EngineLoop at the end of each frame.
		internal static void dropDestroyed() {
			myAll.RemoveAll(go => go.myIsDestroyed);
		}
	}
}

// Stand-in for the Unity engine: the base of data objects that are not in the scene, only the members the
// game calls.
using System;

namespace UnityEngine {
	public class ScriptableObject : Object {
		public static T CreateInstance<T>() where T : ScriptableObject {
			return (T)Activator.CreateInstance(typeof(T), true);
		}
	}
}

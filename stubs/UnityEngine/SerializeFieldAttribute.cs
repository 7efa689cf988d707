// Stand-in for the Unity engine: makes a private field saved with the scene, only the members the game calls.
using System;

namespace UnityEngine {
	public sealed class SerializeFieldAttribute : Attribute {
	}
}

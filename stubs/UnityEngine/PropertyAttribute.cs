// Stand-in for the Unity engine: the base of attributes that change how the editor shows a field, only the
// members the game calls.
using System;

namespace UnityEngine {
	public abstract class PropertyAttribute : Attribute {
	}
}

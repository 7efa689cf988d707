// Stand-in for the Unity engine: marks a script that also runs in the editor, only the members the game calls.
using System;

namespace UnityEngine {
	public sealed class ExecuteInEditModeAttribute : Attribute {
	}
}

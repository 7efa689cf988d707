// Stand-in for the Unity engine: the shader, only the members the game calls.
namespace UnityEngine {
	public sealed class Shader : Object {
		private Shader(string name) {
			this.name = name;
		}

		// There is no shader code here, so any name is found.
		public static Shader Find(string name) {
			return new Shader(name);
		}
	}
}

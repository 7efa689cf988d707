using ni.exceptions;

namespace ni.utils.debug {
	/// <summary>
	/// Null checks. The name may be the variable's name or a whole message.
	/// </summary>
	public static class Guard {
		public static void NullArgument(object argument, string name) {
			if (argument == null) {
				throw new IllegalArgumentException("Null argument: " + name);
			}
		}

		public static void NullLocalVariable(object variable, string name) {
			if (variable == null) {
				throw new IllegalStateException("Null local variable: " + name);
			}
		}
	}
}

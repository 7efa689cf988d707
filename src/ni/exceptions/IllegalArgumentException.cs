/*
 * A SystemException subclass adding nothing of its own. Each of its three constructors passes its
 * message and inner exception straight through to the base.
 */
namespace ni.exceptions {
    public class IllegalArgumentException : System.SystemException {
        // Constructors
        public IllegalArgumentException(string message)
            :
            base(message) {
        }
        public IllegalArgumentException(string message, System.Exception innerException)
            :
            base(message, innerException) {
        }
        /// <summary>
        /// With no arguments, the message comes from the base default.
        /// </summary>
        public IllegalArgumentException()
            :
            base() {
        }
    }
}

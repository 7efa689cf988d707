/*
 * A SystemException subclass with no added members. Its constructors forward a message, an inner
 * exception, or nothing to the base.
 */
namespace ni.exceptions {
    public class IllegalStateException : System.SystemException {
        // Constructors
        public IllegalStateException(string message)
            :
            base(message) {
        }
        public IllegalStateException(string message, System.Exception innerException)
            :
            base(message, innerException) {
        }
        /// <summary>
        /// With no arguments, the base default message is used.
        /// </summary>
        public IllegalStateException()
            :
            base() {
        }
    }
}

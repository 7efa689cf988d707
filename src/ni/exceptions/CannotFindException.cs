/*
 * A SystemException subclass with no members of its own. Its three constructors forward an
 * optional message and inner exception to the base.
 */
namespace ni.exceptions {
    public class CannotFindException : System.SystemException {
        // Constructors
        public CannotFindException(string message)
            :
            base(message) {
        }
        public CannotFindException(string message, System.Exception innerException)
            :
            base(message, innerException) {
        }
        /// <summary>
        /// With no arguments, the base class supplies its default message.
        /// </summary>
        public CannotFindException()
            :
            base() {
        }
    }
}

/*
 * Exception type that only carries a message, derived from ApplicationException.
 */
namespace MJM.Sequence {
    using System;

    public class SafetyLogoutWithMessageException : ApplicationException{
        public SafetyLogoutWithMessageException(string message) : base(message) { }
    }
}

/*
 * Defines an exception type that adds no state or behaviour, passing its optional message and
 * inner exception straight to the base constructors.
 */
using System;

namespace PelreLin.Component.Common.Utils
{
    public class PLCTypeNotConsistentException : Exception
    {
        public PLCTypeNotConsistentException()
            : base()
        {
        }

        public PLCTypeNotConsistentException(string message)
            : base(message)
        {
        }

        /// <summary>
        /// Keeps the underlying failure reachable through InnerException.
        /// </summary>
        public PLCTypeNotConsistentException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}

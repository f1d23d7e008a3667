/*
 * Defines a serializable exception type with the standard message and inner-exception
 * constructors. It adds no members of its own.
 */
using System;
using System.Runtime.Serialization;

namespace Hive5
{
    [Serializable]
    public class InvalidJsonException : Exception
    {
        public InvalidJsonException() { }
        public InvalidJsonException(string message) : base(message) { }
        public InvalidJsonException(string message, Exception inner) : base(message, inner) { }
        /// <summary>
        /// This is the constructor that serialization uses when it rebuilds the exception.
        /// </summary>
        protected InvalidJsonException(
          SerializationInfo info,
          StreamingContext context)
        { }
    }
}

using System;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.Serialization;

namespace Privevex.Utility
{
    /// <summary>
    /// A specific exception that will be thrown so that the caller can properly
    /// handle a GlobalLock Timeout Exception
    /// </summary>
    [Serializable]
    public class GlobalLockTimeoutException : Exception
    {
        #region Constructors
        /// <summary>
        /// Initializes a new instance of the <see cref="GlobalLockTimeoutException"/> class.
        /// </summary>
        public GlobalLockTimeoutException() : base()
        { }

        /// <summary>
        /// Initializes a new instance of the <see cref="GlobalLockTimeoutException"/> class with a specified error message.
        /// </summary>
        /// <param name="message">
        /// The message that describes the error.
        /// </param>
        public GlobalLockTimeoutException(string message) : base(message)
        { }

        /// <summary>
        /// Initializes a new instance of the <see cref="GlobalLockTimeoutException"/> class with serialized data.
        /// </summary>
        /// <param name="info">
        /// The <see cref="SerializationInfo"/> that holds the serialized object data about the exception being thrown.
        /// </param>
        /// <param name="context">
        /// The <see cref="StreamingContext"/> that contains contextual information about the source or destination.
        /// </param>
        protected GlobalLockTimeoutException(
          SerializationInfo info,
          StreamingContext context) : base(info, context)
        { }

        /// <summary>
        /// Initializes a new instance of the <see cref="GlobalLockTimeoutException"/> class with a specified error message and a reference to the inner exception that is the cause of this exception.
        /// </summary>
        /// <param name="message">
        /// The message that describes the error.
        /// </param>
        /// <param name="innerException">
        /// The exception that is the cause of the current exception.
        /// If the <paramref name="innerException"/> parameter is not a null reference,
        /// the current exception is raised in a catch block that handles the inner exception.
        /// </param>
        public GlobalLockTimeoutException(string message, Exception innerException)
          : base(message, innerException)
        { }
        #endregion
    }
}

using System;
using System.Runtime.Serialization;

namespace Lorrorio.Excel {
    /// <summary>
    /// The exception that is thrown a <c>Workbook</c> cannot create
    /// a cache <c>Worksheet</c>.
    /// </summary>
    [Serializable]
    public class CannotCreateCacheWorksheetException : Exception {
        /// <summary>
        /// Initializes a new instance of this exception.
        /// </summary>
        public CannotCreateCacheWorksheetException() : base("Could not create cache worksheet") { }

        /// <summary>
        /// Initializes a new instance of this exception.
        /// </summary>
        /// <param name="message">The message for the exception.</param>
        /// <param name="inner">The inner exception for the exception.</param>
        public CannotCreateCacheWorksheetException(string message, Exception inner) : base(message, inner) { }

        /// <summary>
        /// Initializes a new instance of this exception.
        /// </summary>
        /// <param name="info">The information object required for serialization.</param>
        /// <param name="context">The streaming context required for serialization.</param>
        protected CannotCreateCacheWorksheetException(SerializationInfo info, StreamingContext context) : base(info, context) { }
    }
}

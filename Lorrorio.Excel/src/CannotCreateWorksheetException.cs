using System;
using System.Runtime.Serialization;

namespace Lorrorio.Excel {
    /// <summary>
    /// The exception that is thrown a <c>Workbook</c> cannot create
    /// a <c>Worksheet</c>.
    /// </summary>
    [Serializable]
    public class CannotCreateWorksheetException : Exception {
        /// <summary>
        /// Initializes a new instance of this exception.
        /// </summary>
        public CannotCreateWorksheetException() : base("Could not create worksheet") { }

        /// <summary>
        /// Initializes a new instance of this exception.
        /// </summary>
        /// <param name="message">The message for the exception.</param>
        public CannotCreateWorksheetException(string message) : base(message) {   }

        /// <summary>
        /// Initializes a new instance of this exception.
        /// </summary>
        /// <param name="message">The message for the exception.</param>
        /// <param name="inner">The inner exception for the exception.</param>
        public CannotCreateWorksheetException(string message, Exception inner) : base(message, inner) { }

        /// <summary>
        /// Initializes a new instance of this exception.
        /// </summary>
        /// <param name="info">The information object required for serialization.</param>
        /// <param name="context">The streaming context required for serialization.</param>
        protected CannotCreateWorksheetException(SerializationInfo info, StreamingContext context) : base(info, context) { }
    }
}

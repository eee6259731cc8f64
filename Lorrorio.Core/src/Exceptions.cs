using System;

namespace Lorrorio.Core
{
    /// <summary>
    /// An identifier, such as an enum member, that the code has no case for.
    /// </summary>
    public class UnrecognizedIdentifierException : Exception
    {
        public UnrecognizedIdentifierException(string message) : base(message) { }
    }

    /// <summary>
    /// A file whose content is not in the format expected.
    /// </summary>
    public class InvalidFileFormatException : Exception
    {
        public InvalidFileFormatException(string message) : base(message) { }
    }

    /// <summary>
    /// The suite's system folder is missing or cannot be read.
    /// </summary>
    public class SystemFolderNotFound : Exception
    {
        public SystemFolderNotFound(string message) : base(message) { }
    }
}

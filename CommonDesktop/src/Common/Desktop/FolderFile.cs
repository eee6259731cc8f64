/*
 * Wraps a FileInfo that is set once in the constructor and read-only afterwards.
 */
using System.IO;

namespace Lorrorio.Common.Desktop
{
    public class FolderFile
    {
        public FolderFile(FileInfo file)
        {
            File=file;
        }

        public FileInfo File { get; private set; }
    }
}

using System.Collections.Generic;
using System.IO;
using Ionic.Zip;

namespace Lorrorio.Core.Utility
{
    public static class Zip
    {
        /// <summary>
        /// Writes the files that exist into a new archive, flat, replacing any archive of that name.
        /// </summary>
        public static void ArchiveFiles(string zipFile, IEnumerable<string> files)
        {
            if (File.Exists(zipFile)) File.Delete(zipFile);
            using (var zip = new ZipFile(zipFile))
            {
                foreach (var file in files)
                    if (File.Exists(file)) zip.AddFile(file, "");
                zip.Save();
            }
        }
    }
}

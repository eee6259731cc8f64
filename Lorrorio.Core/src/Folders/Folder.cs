using System;
using System.IO;
using Microsoft.VisualBasic.Devices;
using Lorrorio.Core.Utility;
using System.Security.AccessControl;
using System.Security.Principal;
using System.Globalization;

namespace Lorrorio.Core.Folders
{
    public class Folder
    {
        /// <summary>
        /// Create direcory structure as needed based on file path provided.
        /// </summary>
        public static ReturnCode CreateParent(string filePath)
        {
            // Example: "C:\a\b\x.txt" creates "C:\a\b".
            return CreatePath(Path.GetDirectoryName(filePath));
        }

        public static ReturnCode CreatePath(string folderPath)
        {
            try
            {
                if (!Directory.Exists(folderPath))
                {
                    Directory.CreateDirectory(folderPath);
                }
                return ReturnCode.Success;
            }
            catch (Exception x)
            {
                return Log.Exception(x);
            }
        }


        /// <summary>
        /// Copy all files and folders to a new specified location, overwritting any files as needed.
        /// </summary>
        /// <param name="source">Path that needs to be copied.</param>
        /// <param name="destination">Path where source is to be copied.</param>
        public static void Copy(string source, string destination)
        {
            Log.Trace(source, "destination", destination);
            var computer = new Computer();
            // The true argument overwrites existing files at the destination. Errors propagate to
            // the caller; SafeCopy logs them instead.
            computer.FileSystem.CopyDirectory(source, destination, true);
        }

        public static ReturnCode SafeCopy(string source, string destination)
        {
            try
            {
                Copy(source, destination);
                return ReturnCode.Success;
            }
            catch (Exception x)
            {
                return Log.Exception(x, "source", source, "destination", destination);
            }
        }

        /// <summary>
        /// A folder that is already gone counts as success.
        /// </summary>
        public static ReturnCode SafeKill(string path)
        {
            try
            {
                Directory.Delete(path, true);
                return ReturnCode.Success;
            }
            catch (DirectoryNotFoundException)
            {
                return ReturnCode.Success;
            }
            catch (Exception x)
            {
                return Log.Exception(x, "path", path);
            }
        }

        /// <summary>
        /// Files are deleted before subfolders. The parent folder itself is kept.
        /// </summary>
        public static ReturnCode SafeKillContents(string parentFolder)
        {
            try
            {
                // Remove all files in the folders
                Files.SafeKillAll(parentFolder);
                // Remove all the subdirectories this finds
                foreach (var directory in Directory.GetDirectories(parentFolder))
                {
                    Directory.Delete(directory, recursive: true);
                }
                // We're done!
                return ReturnCode.Success;
            }
            catch (Exception x)
            {
                return Log.Exception(x, "parentFolder", parentFolder);
            }
        }

        /// <summary>
        ///     Returns the name of the directory specified by the input parameter "path".<para/>
        ///     Can throw the following exceptions:<para/>
        ///     ArgumentNullException<para/>
        ///     SecurityException<para/>
        ///     ArgumentException<para/>
        ///     PathTooLongException<para/>
        /// </summary>
        /// <param name="path">
        ///     The input path as string.
        /// </param>
        /// <returns>
        ///     Returns name of the directory specified by the input parameter "path".
        /// </returns>
        public static string GetName(string path)
        {
            return new DirectoryInfo(path).Name;
        }

        /// <param name="path">This is the path to be searched.</param>
        /// <param name="subPath">This is the path to find.</param>
        /// <returns>Determines if passed directory path is a subset of the folderPath.</returns>
        public static bool ComparePaths (string path, string subPath)
        {
            CheckAndAppendBackslash(ref path);
            CheckAndAppendBackslash(ref subPath);
            return path.StartsWith(subPath, false, new CultureInfo("en-US"));
        }

        /// <summary>This functions checks if the path provided contains trailing backslash. If it doesn't, it adds
        /// a backslash in the end of the path.</summary>
        /// <param name="path">Path to be checked and appended by reference.</param>
        private static void CheckAndAppendBackslash(ref string path)
        {
            var backslash = @"\";
            if (path.EndsWith(backslash))
            {
                return;
            }
            path = path + backslash;
        }

        /// <summary>
        /// Succeeds only when some rule grants the full ReadAndExecute set and no rule denies it.
        /// Partial grants are ignored, and errors return Fail.
        /// </summary>
        public static ReturnCode CanReadDirectory(string path)
        {
            var result = ReturnCode.Fail;
            var readAllow = false;
            var readDeny = false;
            try
            {
                var directorySecurity = Directory.GetAccessControl(path);
                if (directorySecurity == null)
                {
                    return ReturnCode.Fail;
                }
                var accessRules = directorySecurity.GetAccessRules(includeExplicit: true, includeInherited: true, targetType: typeof(SecurityIdentifier));
                if (accessRules == null)
                {
                    return ReturnCode.Fail;
                }
                foreach (FileSystemAccessRule rule in accessRules)
                {
                    if ((FileSystemRights.ReadAndExecute & rule.FileSystemRights) == FileSystemRights.ReadAndExecute)
                    {
                        if (rule.AccessControlType == AccessControlType.Allow)
                        {
                            readAllow = true;
                        }
                        else if (rule.AccessControlType == AccessControlType.Deny)
                        {
                            readDeny = true;
                        }
                    }
                }
                if (readAllow && !readDeny)
                {
                    result = ReturnCode.Success;
                }
                else
                {
                    result = ReturnCode.Fail;
                }
            }
            catch (UnauthorizedAccessException ex)
            {
                Log.Exception(ex, "path", path);
            }
            catch (PlatformNotSupportedException)
            {
                // Mono has no access control lists: a folder whose entries can be listed is readable.
                try { Directory.GetFileSystemEntries(path); result = ReturnCode.Success; }
                catch (Exception x) { Log.Exception(x, "path", path); }
            }
            catch (Exception x)
            {
                Log.Exception(x, "path", path);
            }
            Log.Trace(path, "readAllow", readAllow, "readDeny", readDeny, "hasAccess", result);
            return result;
        }
    }
}

/*
 * Static helpers for file-system work: converting between short and long Windows path names,
 * finding, copying, renaming, deleting and naming files, and writing text files and reading them
 * back. Writes go through zzSaveTextToFile, which appends UTF-8 text plus a newline, and reads go
 * through ReadString, which opens the file by Visual Basic file number and reads it one byte at a
 * time. The Safe methods catch exceptions from the copy, delete or rename itself, log them and
 * report a ReturnCode instead of throwing, though a directory listing they start from can still
 * throw. GetTempFileName, SafeKill and GetUniqueFileName together choose a temp path that is free
 * to write.
 */
#region

using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using Lorrorio.Coreless;
using Lorrorio.Core.Folders;

#endregion

namespace Lorrorio.Core.Utility
{
    /// <summary>
    /// Class for general file-related utilities
    /// </summary>
    public static class Files
    {
        #region Windows API calls
        /// <summary>
        /// The Windows API call for ShortPathNames
        /// </summary>
        /// <param name="ShortPath">The path (input)</param>
        /// <param name="LongPath">The path (output)</param>
        /// <param name="Buffer">The buffer (size has to match that of String Builder)</param>
        /// <returns>Returns the length of the LongPath</returns>
        [DllImport("kernel32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern int GetLongPathName(string shortPath, System.Text.StringBuilder longPath, int buffer);

        /// <summary>
        /// The Windows API call for ShortPathNames
        /// </summary>
        /// <param name="LongPath">The path (input)</param>
        /// <param name="ShortPath">The path (output)</param>
        /// <param name="Buffer">The buffer (size has to match that of String Builder)</param>
        /// <returns>Returns the length of the ShortPath</returns>
        [DllImport("kernel32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern int GetShortPathName(string longPath, System.Text.StringBuilder shortPath, int buffer);

        #endregion

        #region GetShortPath (long param)
        /// <summary>
        /// Returns an 8.3 filename - used for VB6 code
        /// </summary>
        /// <param name="LongPath">The long path name</param>
        /// <returns>A shortpathname</returns>
        public static string GetShortPath(string longFilePath)
        {
            // 260 characters is the classic Windows MAX_PATH, so the buffer holds any short name
            // of an ordinary path.
            StringBuilder sb = new StringBuilder(260);

            // Using the Windows API function, passing our Long Path;
            // Creates the StringBuilder representation
            // Length of the Creted Buffer
            if (GetShortPathName(longFilePath, sb, sb.Capacity) > 0)
            {
                // GetShortPathName returns the number of characters written; any positive count is
                // taken as success.
                return sb.ToString();
            }
            else
            {
                // A zero return means the API failed, for example because the path does not exist,
                // so the caller gets its input back unchanged rather than an empty string.
                return longFilePath;
            }
        }
        #endregion

        #region GetByFilePattern()
        /// <summary>
        /// Gets a collection of all files in a folder hierarchy which match the specified criteria
        /// </summary>
        /// <param name="folder">The folder to search</param>
        /// <param name="pattern">The pattern to match, using the select all character</param>
        /// <returns></returns>
        public static List<string> GetByPattern(string folder, string pattern)
        {
            List<string> mReturn = new List<string>();
            // Searches the folder and every subfolder; a missing folder or a folder that cannot be
            // read throws to the caller.
            mReturn.AddRange(Directory.GetFiles(folder, pattern, SearchOption.AllDirectories).ToList());
            return mReturn;
        }
        #endregion

        #region GetLongPath (short param)
        /// <summary>
        /// Returns a 255 character long name, which can be used for comparison to shortpath names
        /// </summary>
        /// <param name="ShortPath">The short path name</param>
        /// <returns>A longpathname</returns>
        public static string GetLongPath(string shortFilePath)
        {
            // Same 260-character buffer as GetShortPath.
            StringBuilder sb = new StringBuilder(260);

            // Using the Windows API function, passing our Long Path;
            // Creates the StringBuilder representation, and returns length
            if (GetLongPathName(shortFilePath, sb, sb.Capacity) > 0)
            {
                return sb.ToString();
            }
            else
            {
                // On failure the short path is returned unchanged, so callers always get a usable
                // string.
                return shortFilePath;
            }
        }
        #endregion

        /// <summary>
        /// Gets a random filename and path
        /// </summary>
        public static string GetTempFileName(string basisFileName = "")
        {
            string baseName;
            string extension;
            // Null or empty basis gives a random name with no extension; otherwise only the file
            // name of the basis is kept and any folder in it is dropped.
            if (string.IsNullOrEmpty(basisFileName))
            {
                baseName = Path.GetRandomFileName();
                extension = string.Empty;
            }
            else
            {
                baseName = Path.GetFileNameWithoutExtension(basisFileName);
                extension = Path.GetExtension(basisFileName);
            }

            string file = Path.Combine(AppData.Temp, baseName);
            if (!string.IsNullOrEmpty(extension))
            {
                file += extension;
            }

            // File.Delete does not throw for a missing file, so Success means the path is now
            // free, either because nothing was there or because the old file was removed; failures
            // are logged.
            if (SafeKill(file) == ReturnCode.Success)
            {
                return file;
            }

            // Reached only when an existing file could not be deleted, such as one still open; the
            // numbered variant avoids it, e.g. report1.txt.
            return GetUniqueFileName(file);
        }

        /// <summary>
        /// Gets a unique filename based on BasisFile that does not exist
        /// </summary>
        /// <param name="BasisFile"></param>
        /// <returns></returns>
        public static string GetUniqueFileName(string basisFile)
        {
            if (string.IsNullOrWhiteSpace(basisFile))
            {
                throw new ArgumentException("BasisFile cannot be blank", "BasisFile");
            }

            // The basis itself is returned when free, so the numbered search starts only on a
            // conflict.
            if (!File.Exists(basisFile))
            {
                // No Conflict
                return basisFile;
            }

            string extension = Path.GetExtension(basisFile);
            string baseFileName = basisFile.Substring(0, basisFile.Length - extension.Length);
            string uniqueName = basisFile;
            int offset = 0;
            // Tries 1, 2, 3 and so on until a name does not exist: with b.txt and b1.txt present
            // the result is b2.txt. With no extension the digits are appended to the whole name.
            while (File.Exists(uniqueName))
            {
                offset += 1;
                uniqueName = baseFileName + offset + extension;
            }

            return uniqueName;
        }

        public static bool IsValidFileName(string file)
        {
            try
            {
                // The FileInfo constructor throws on null, illegal characters or an over-long
                // path; the file does not have to exist, so this checks the name's form only.
                FileInfo fi = new FileInfo(file);
                return true;
            }
            catch
            {
                return false;
            }
        }

        #region Description Of Size
        public static string SizeDescription(string file)
        {
            // Throws if the file does not exist, because FileInfo.Length requires an existing
            // file.
            return SizeDescription(new FileInfo(file).Length);
        }
        public static string SizeDescription(int bytes)
        {
            return SizeDescription((long)bytes);
        }
        public static string SizeDescription(long bytes)
        {
            string[] suffixes = { "Bytes", "KB", "MB", "GB", "TB", "PB", "EB" };
            // Zero is handled apart because Math.Log(0) is negative infinity and could not give a
            // suffix index.
            if (bytes == 0)
            {
                return "0 " + suffixes[0];
            }

            long absoluteBytes = Math.Abs(bytes);
            // The suffix index is the whole number of powers of 1024 in the size: 1536 bytes gives
            // log base 1024 of about 1.06, so place is 1.
            int place = Convert.ToInt32(Math.Floor(Math.Log(absoluteBytes, 1024)));
            // Scales down and keeps one decimal: 1536 / 1024 = 1.5, giving "1.5 KB"; 1023 stays at
            // place 0 as "1023 Bytes".
            double value = Math.Round(absoluteBytes / Math.Pow(1024, place), 1);
            // The sign is put back after working on the absolute value, so -2048 gives "-2 KB".
            return (Math.Sign(bytes) * value) + " " + suffixes[place];
        }
        #endregion

        #region Save Text To File


        /// <summary>
        /// Writes the string to a file, appending the file if existing, or creating a new file if one does not exist
        /// </summary>
        /// <param name="fileName">The file to write to</param>
        /// <param name="text">The string to write</param>
        /// <param name="overwrite">Whether to overwrite the file, or simply append to existing files</param>
        public static void SaveTextToFile(string fileName, string text, bool overwrite)
        {
            zzSaveTextToFile(fileName, text, overwrite);
        }

        public static string QualifyPath(string fileName, string path)
        {
            // Path.Combine joins a bare drive such as C: to a name without a separator (giving
            // C:x), so a path matched by this pattern gets a backslash first.
            if (Str.IsLike(path, "?:"))
            {
                path += @"\";
            }
            // Leading backslashes are removed because Path.Combine discards the first path when
            // the second is rooted.
            fileName = fileName.Trim('\\');
            return System.IO.Path.Combine(path, fileName);
        }

        public static void SaveTextToFile(string filePath, string text)
        {
            zzSaveTextToFile(filePath, text, false);
        }

        private static void zzSaveTextToFile(string fileName, string text, bool overwrite)
        {
            try
            {
                //Make sure output directory exists
                string directory = System.IO.Path.GetDirectoryName(fileName);
                // GetDirectoryName is empty for a bare file name, which is then written in the
                // current directory without creating anything.
                if (!string.IsNullOrEmpty(directory))
                {
                    System.IO.Directory.CreateDirectory(directory);
                }

                if (overwrite)
                {
                    // File.Delete ignores a missing file, so overwrite works whether or not the
                    // file exists; the following append then starts on an empty file.
                    System.IO.File.Delete(fileName);
                }

                // File.AppendText creates the file if needed and writes UTF-8, the encoding
                // ReadString later decodes.
                using (StreamWriter sw = File.AppendText(fileName))
                {
                    //Just give the Filename and Text to write
                    sw.WriteLine(text);

                    sw.Flush();
                    sw.Close();
                }

            }
            catch (Exception exc)
            {
                // The failure is logged with its parameters and then rethrown, so callers still
                // see the original exception.
                Log.Exception(exc, "fileName", fileName, "overwrite", overwrite);
                throw;
            }

        }
        #endregion

        public static string GetStringFromFile(string filePath)
        {
            return ReadString(filePath);
        }

        public static void Copy(string sourceFile, string destinationFolder)
        {
            string baseName = Path.GetFileName(sourceFile);
            // The copy keeps the source file name, and the final true overwrites any file of that
            // name in the destination.
            string destinationFile = Path.Combine(destinationFolder, baseName);
            Log.Trace(sourceFile, "destinationFolder", destinationFolder, "destinationFile", destinationFile);
            System.IO.File.Copy(sourceFile, destinationFile, true);
        }

        public static ReturnCode GetStringFromFile(string filePath, ref string fileContent)
        {
            try
            {
                fileContent = GetStringFromFile(filePath);
                return ReturnCode.Success;
            }
            catch (Exception exc)
            {
                // The result on failure is whatever ReturnCode Log.Exception gives back;
                // fileContent is left as it was.
                return Log.Exception(exc, "filePath", filePath);
            }
        }

        public static ReturnCode SafeCopy(string sourceFile, string destinationFolder)
        {
            try
            {
                Copy(sourceFile, destinationFolder);
                return ReturnCode.Success;
            }
            catch (DirectoryNotFoundException)
            {
                Log.Information("Directory not found - creating on demand", "destinationFolder", destinationFolder);
                // The retry only happens when the destination was missing and was created, so the
                // recursion goes at most one level deep: if the exception came from a missing
                // source folder, the second attempt finds the destination present and returns
                // Fail.
                if (!Directory.Exists(destinationFolder) && Folder.CreatePath(destinationFolder) == ReturnCode.Success)
                {
                    return SafeCopy(sourceFile, destinationFolder);
                }
                return ReturnCode.Fail;
            }
            catch (Exception exc)
            {
                return Log.Exception(exc, "sourceFile", sourceFile, "destinationFolder", destinationFolder);
            }
        }

        public static ReturnCode SafeKillRecursively(string root, string pattern = "*.*")
        {
            // Lists every matching file in root and all subfolders; only the deletes are guarded,
            // so a missing root throws here.
            string[] files = Directory.GetFiles(root, pattern, SearchOption.AllDirectories);
            return zzKillFiles(files, true);
        }

        public static ReturnCode SafeKill(string file)
        {
            return SafeKill(file, true);
        }


        /// <summary>
        /// Attempts to delete a file. Eats any exception, even File Not Found
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static ReturnCode SafeKill(string file, bool logExceptions)
        {
            Exception exc;
            try
            {
                // Deleting a file that does not exist is not an error for File.Delete, so a
                // missing file counts as Success.
                File.Delete(file);
                return ReturnCode.Success;
            }
            catch (DirectoryNotFoundException)
            {
                // Not a problem
                return ReturnCode.Success;
            }
            catch (IOException ioExc)
            {
                exc = ioExc;
            }
            catch (UnauthorizedAccessException uae)
            {
                exc = uae;
            }
            catch (Exception exc0)
            {
                exc = exc0;
            }

            // Failures are always reported as Fail; they are logged when asked, or otherwise only
            // while tracing is on.
            if (logExceptions)
            {
                Log.Exception(exc, "file", file);
            }
            else if (State.IsTracing)
            {
                Log.Exception(exc, "logExceptions", logExceptions, "ReasonForLogging", "Tracing is enabled", "file", file);
            }

            return ReturnCode.Fail;

        }

        public static ReturnCode SafeKillAll(string folder)
        {
            string[] files = Directory.GetFiles(folder);
            return zzKillFiles(files, true);
        }

        public static ReturnCode SafeKillAll(string[] files)
        {
            return zzKillFiles(files, true);
        }

        public static void SafeKillPattern(string folder, string pattern)
        {
            // Only the top folder is searched, and the combined ReturnCode is discarded.
            zzKillPattern(folder, pattern, SearchOption.TopDirectoryOnly, true);
        }

        public static void SafeKillPattern(string folder, string pattern, bool logExceptions)
        {
            zzKillPattern(folder, pattern, SearchOption.TopDirectoryOnly, logExceptions);
        }

        private static ReturnCode zzKillPattern(string folder, string pattern, SearchOption recurseOption, bool logExceptions)
        {
            return zzKillFiles(Directory.GetFiles(folder, pattern, recurseOption), logExceptions);
        }

        private static ReturnCode zzKillFiles(string[] files, bool logExceptions)
        {
            // Every file is tried even after a failure, and one failure makes the overall result
            // Fail; an empty list gives Success.
            ReturnCode returnCode = ReturnCode.Success;
            foreach (string file in files)
            {
                if (SafeKill(file, logExceptions) != ReturnCode.Success)
                {
                    returnCode = ReturnCode.Fail;
                }
            }
            return returnCode;
        }

        public static ReturnCode SafeRename(string original, string newFile)
        {
            try
            {
                // A failed parent creation only warns; the copy that follows then throws and is
                // reported as Fail.
                if (Folder.CreateParent(newFile) != ReturnCode.Success)
                {
                    Log.Warning("Unable to create the parent directory", "file", newFile);
                }
                // Copy then delete rather than a move, overwriting newFile; if the delete fails,
                // both files remain and Fail is returned.
                File.Copy(original, newFile, true);
                File.Delete(original);
                return ReturnCode.Success;
            }
            catch (Exception exc)
            {
                return Log.Exception(exc, "original", original, "newFile", newFile);
            }
        }

        public static string SaveTextToTempFile(string text, string baseFileName)
        {
            // Errors in choosing the name are outside the try and reach the caller; only write
            // failures give null.
            string file = GetTempFileName(baseFileName);
            try
            {
                zzSaveTextToFile(file, text, false);
                return file;
            }
            catch (Exception exc)
            {
                Log.Exception(exc, "file", file);
                return null;
            }
        }

        public static string GetExtension(string path)
        {
            // Removes the leading dot, so "a.txt" gives "txt" and a file with no extension gives
            // an empty string.
            return Path.GetExtension(path).TrimStart('.');
        }

        [Obsolete("Use System.IO.Path instead - either GetFileName or GetFileNameWithoutExtension")]
        public static string ExtractFileName(string path, bool includeExtension = true)
        {
            Log.Warning("Deprecated method still in use");

            if (includeExtension)
            {
                return Path.GetFileName(path);
            }
            else
            {
                return Path.GetFileNameWithoutExtension(path);
            }
        }

        public static bool DirectoryExists(string path)
        {
            try
            {
                // Checks the folder that contains path, not path itself: C:\a\b checks C:\a.
                return Directory.Exists(Path.GetDirectoryName(path));
            }
            catch (Exception)
            {
                return false;
            }
        }

        public static string ReadString(string filePath)
        {

            // Null or empty path gives an empty string without opening anything.
            if (string.IsNullOrEmpty(filePath))
            {
                return string.Empty;
            }

            int handle = 0;

            try
            {
                handle = OpenFile(filePath);
                if (handle < 0)
                {
                    return string.Empty;
                }
                byte[] array = ReadAllBytes(handle, Microsoft.VisualBasic.FileSystem.FileLen(filePath));
                // Decoded as UTF-8, the encoding SaveTextToFile writes.
                return ByteArrayToAscii(array);
            }
            catch (Exception exc)
            {
                Log.Exception(exc, "filePath", filePath, "handle", handle);
                throw;
            }
            finally
            {
                // Closing runs on both success and failure, so the file number is released even
                // when the read throws.
                CloseFile(handle);
            }
        }

        public static int OpenFile(string filePath)
        {
            // FreeFile returns the next unused Visual Basic file number, which all later calls on
            // this file use.
            int handle = Microsoft.VisualBasic.FileSystem.FreeFile();
            int length = Convert.ToInt32(Microsoft.VisualBasic.FileSystem.FileLen(filePath));
            // Opened read-only in Binary mode with shared access, so other processes may keep the
            // file open while it is read.
            Microsoft.VisualBasic.FileSystem.FileOpen(handle, filePath, Microsoft.VisualBasic.OpenMode.Binary, Microsoft.VisualBasic.OpenAccess.Read, Microsoft.VisualBasic.OpenShare.Shared, Convert.ToInt32(Microsoft.VisualBasic.FileSystem.FileLen(filePath)));
            return handle;
        }

        public static void CloseFile(int handle)
        {
            Microsoft.VisualBasic.FileSystem.FileClose(handle);
        }

        public static byte[] ReadAllBytes(int handle, long byteLength)
        {
            System.Collections.Generic.List<byte> myArray = new System.Collections.Generic.List<byte>();
            // Binary-mode positions start at 1, so a 3-byte file is read at positions 1, 2 and 3,
            // one FileGet per byte.
            for (long i = 1; i <= byteLength; i++)
            {
                byte myByte = 0;
                Microsoft.VisualBasic.FileSystem.FileGet(handle, ref myByte, i);
                myArray.Add(myByte);
            }
            return myArray.ToArray();
        }

        private static string ByteArrayToAscii(System.Byte[] array)
        {
            // Invalid UTF-8 sequences decode to the replacement character rather than throwing.
            return System.Text.Encoding.UTF8.GetString((System.Byte[])array);
        }
    }
}

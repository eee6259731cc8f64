/*
 * Wraps Visual Basic FileSystem file-number I/O around a single path. OpenFile takes a free file
 * number, opens the path and caches its length. The read methods then work on that number, and
 * ReadAllBytes loads the whole file so that ByteArrayToAscii and ReadInteger can parse it at fixed
 * offsets. ReadString and the overwriting SaveTextToFile open and close files themselves, while
 * the other readers and writers expect OpenFile to have been called in a suitable mode. Errors go
 * through HandleException, which logs and by default closes the file.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;
using Microsoft.VisualBasic;
using Lorrorio.Core;
using Lorrorio.Core.Utility;
using Lorrorio.Data;
using Lorrorio.Coreless;


//===============================================================
namespace Lorrorio.Paris
{
    public class wFile : IDisposable
    {

        private string filePath;
        /// <summary>
        /// This is the FileSystem file number, or -1 while nothing is open. FreeFile hands out
        /// numbers from 1 up, which the positive check in CloseFile relies on.
        /// </summary>
        private int handle = -1;
        /// <summary>
        /// This is the cached length in bytes. A value of 0 also means "not read yet", so a missing
        /// or empty file is measured again on each request.
        /// </summary>
        private int fileLength = 0;

        //===============================================================
        public wFile(string path)
        {
            this.filePath = path;
        }

        //---------------------------------------------------------------
        ~wFile()
        {
            // The finalizer passes false, so it never closes the file; only Dispose does.
            this.Dispose(false);
        }

        //---------------------------------------------------------------
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
                this.CloseFile();
        }

        //---------------------------------------------------------------
        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        //===============================================================
        public int Handle
        {
            get { return this.handle; }
        }

        //---------------------------------------------------------------
        public int FileLength
        {
            get { return this.GetFileLength(); }
        }

        //---------------------------------------------------------------
        public Boolean IsEndOfFile
        {
            get { return FileSystem.EOF(this.handle); }

        }

        //---------------------------------------------------------------
        public string FilePath
        {
            get { return this.filePath; }
        }

        //===============================================================
        private int GetFileLength()
        {
            // The length is fetched once and kept. File.Exists guards FileLen, so a missing file
            // leaves 0, and Convert.ToInt32 throws OverflowException for a file over int.MaxValue
            // bytes.
            if (this.fileLength == 0 && File.Exists(this.filePath))
                this.fileLength = Convert.ToInt32(FileSystem.FileLen(this.filePath));
            return this.fileLength;
        }

        //---------------------------------------------------------------
        public void OpenFile(OpenMode mode = OpenMode.Binary, OpenAccess access = OpenAccess.Read, OpenShare share = OpenShare.Shared)
        {
            try
            {
                this.handle = FileSystem.FreeFile();
                // The file length is passed as the record length, or the default -1 for an empty or
                // new file, as FileOpen refuses 0. Reading FileLength here also fills the cached
                // fileLength that ReadAllBytes loops over. Output takes write access, not the default
                // Read.
                FileSystem.FileOpen(this.handle, this.filePath, mode, mode == OpenMode.Output ? OpenAccess.Write : access, OpenShare.Shared, this.FileLength > 0 ? this.fileLength : -1);
            }
            catch (Exception ex)
            {
                // The exception is logged and the file closed rather than rethrown, so a failed
                // open leaves Handle at -1. ReadAllBytes, ReadByte and ReadChar then return null,
                // 0 or '\0' instead of throwing.
                this.HandleException(ex);
            }
        }

        //---------------------------------------------------------------
        public void CloseFile()
        {
            // Only a positive number is closed, so a second CloseFile or one on a never-opened
            // instance does nothing.
            if (this.handle > 0)
            {
                FileSystem.FileClose(this.handle);
                this.handle = -1;
            }
        }

        //---------------------------------------------------------------
        public string ReadString()
        {
            //===============================================================
            // Reads the entire contents of a TXT ASCII file into a string.
            //===============================================================

            Byte[] bytes;

            if (string.IsNullOrEmpty(this.filePath))
                return string.Empty;

            try
            {
                // Zero covers both an empty file and a missing one, because GetFileLength leaves
                // the length at 0 when the file does not exist.
                if (this.FileLength == 0)
                    return string.Empty;
                else
                {
                    // Closing first frees any handle this instance already holds before the fresh
                    // binary open.
                    this.CloseFile();
                    this.OpenFile(OpenMode.Binary, OpenAccess.Read, OpenShare.Shared);
                    bytes = this.ReadAllBytes();
                    // Encoding.ASCII turns any byte above 127 into a question mark.
                    return ByteArrayToAscii(bytes);
                }
            }
            catch (Exception ex)
            {
                // This only logs, leaving the close to the finally block, then rethrows.
                this.HandleException(ex, false);
                throw;
            }
            finally
            {
                // The file is closed after ReadString even if it was open beforehand.
                this.CloseFile();
            }
        }

        //---------------------------------------------------------------
        public byte[] ReadAllBytes()
        {
            //===============================================================
            // This function is intended for small files, where the entire
            //  contents of the file are stored in memory.
            //===============================================================

            if (this.handle < 0)
                return null;
            //----------------------
            try
            {
                // With no open handle ReadAllBytes returns null, which ByteArrayToAscii and
                // ReadInteger treat as an empty string and 0. Otherwise it reads one byte at a
                // time over 1-based positions 1 to fileLength, the field cached by OpenFile. A
                // 10-byte file puts positions 1 to 10 at indexes 0 to 9, so offsets into the
                // result are 0-based.
                var list = new List<byte>();

                for (int index = 1; index <= this.fileLength; index++)
                {
                    byte value = 0;
                    FileSystem.FileGet(this.handle, ref value, index);
                    list.Add(value);
                }

                return list.ToArray();
            }
            catch (Exception ex)
            {
                // Failures are logged and the file closed before the exception is rethrown.
                this.HandleException(ex);
                throw;
            }

        }

        //---------------------------------------------------------------
        private string ByteArrayToAscii(Byte[] array)
        {
            // Associates each byte in a byte array with an ascii text character.
            //
            if (array == null)
                return string.Empty;
            else
                return Encoding.ASCII.GetString(array);
        }

        //---------------------------------------------------------------
        public string ByteArrayToAscii(Byte[] array, int startIndex, int count)
        {
            // Associates each byte in a byte array with an ascii text character.
            //
            if (array == null)
                return string.Empty;
            else
                return Str.TrimNullTerminator( Encoding.ASCII.GetString(array, startIndex, count));
        }

        //---------------------------------------------------------------
        public Int16 ReadInteger(byte[] array, int startIndex)
        {
            //===============================================================
            // Reads a byte-swapped short integer from a byte array
            //===============================================================
            if (array == null || array.Count() == 0)
                return 0;
            else
                return (BitConverter.ToInt16(array, startIndex));
        }

        //---------------------------------------------------------------
        public byte ReadByte(int startIndex)
        {
            //===============================================================
            // Reads a single byte from an already opened binary file
            //===============================================================
            if (this.handle < 0)
                return 0;
            else
            {
                // Without an open handle this returns 0, which looks the same as a zero byte read
                // from the file.
                byte value = 0;
                // startIndex is a 0-based offset, as into the array of ReadAllBytes; file positions
                // are 1-based.
                FileSystem.FileGet(this.handle, ref value, startIndex + 1);
                return value;
            }
        }

        //---------------------------------------------------------------
        public string ReadLine()
        {
            //===============================================================
            // Reads a single line ASCII text line from an already opened
            // input file. Before this function is called, a file must have
            // been opened in the INPUT mode.
            //===============================================================
            return FileSystem.LineInput(this.handle);
        }

        //---------------------------------------------------------------
        public Char ReadChar(int startIndex)
        {
            //===============================================================
            // Reads a single character from an already opened binary file
            //===============================================================
            if (this.handle < 0)
                return '\0';
            else
            {
                // Without an open handle this returns '\0', which looks the same as a null
                // character read from the file.
                Char value = '\0';
                // startIndex is a 0-based offset, as into the array of ReadAllBytes; file positions
                // are 1-based.
                FileSystem.FileGet(this.handle, ref value, startIndex + 1);
                return value;
            }
        }

        //---------------------------------------------------------------
        public void SaveTextToFile(String content)
        {
            // This writes through this instance's handle, which must already be open for output or
            // append. FileSystem.Write puts the string in double quotes, unlike PrintLine.
            FileSystem.Write(this.handle, content);
        }

        //---------------------------------------------------------------
        public void SaveTextToFile(String content, Boolean overwrite)
        {
            try
            {
                // Without overwrite the text goes to the handle this instance already holds. With
                // overwrite a separate instance writes the file, and this instance's handle is
                // left alone.
                if (!overwrite)
                    this.SaveTextToFile(content);
                else
                {
                    //kill file if exists
                    if (!string.IsNullOrEmpty(Path.GetDirectoryName(this.filePath)))
                        Directory.CreateDirectory(Path.GetDirectoryName(this.filePath));
                    // The directory is created before the old file is removed, so the Output open
                    // below can create the file anew.
                    Files.SafeKill(this.filePath, true);
                    using (var seed = new wFile(this.filePath))
                    {
                        // Output mode creates the file, and OpenFile swaps the Default access
                        // passed here for Write. The using block closes the file once the text is
                        // written.
                        seed.OpenFile(OpenMode.Output, OpenAccess.Default, OpenShare.Default);
                        seed.SaveTextToFile(content);
                    }
                }
            }
            catch (Exception ex)
            {
                // The exception is logged and the file closed, then rethrown, so callers still see
                // the failure.
                this.HandleException(ex);
                throw;
            }
        }

        //---------------------------------------------------------------
        public void SaveObjectToFile(object objectToSave, int index = 0)
        {
            //===============================================================
            // Writes the passed object to the file at an optional starting
            // position
            //===============================================================
            FileSystem.FilePutObject(this.handle, objectToSave, index);
        }

        //---------------------------------------------------------------
        public void PrintLine(string text)
        {
            // PrintLine writes the text followed by a line break, without the quotes that Write
            // adds.
            FileSystem.PrintLine(this.handle, text);
        }

        //---------------------------------------------------------------
        private void HandleException(Exception ex, Boolean closeFile = true)
        {
            // Reading FileLength here may itself fetch the length from disk when nothing is
            // cached.
            Log.Exception(ex, new object[]
                {
                    "filePath", this.filePath,
                    "handle", this.handle,
                    "FileLength", this.FileLength
                });

            // ReadString passes false because its finally block does the closing.
            if (closeFile)
                this.CloseFile();

        }

        //===============================================================
    }
}

/*
 * Caches one program's id, title, version, path and file version info, and launches that program.
 * The setters are private, so Initialize fills every property after construction, and Key returns
 * Id. Execute may change the working directory, then passes Path to OS.Shell and returns its
 * result.
 */
using System;
using System.Diagnostics;
using System.Runtime;
using Lorrorio.Core;
using Lorrorio.Core.Collections;
using Lorrorio.Core.Utility;
using Microsoft.VisualBasic.CompilerServices;

namespace Lorrorio.Paris
{
    public class cModule : IKeyedItem
    {
        // Instantiation and Disposal
        public cModule()
        {
        }

        ~cModule()
        {
        }

        public string Key
        {
            get
            {
                // Null until Initialize has set Id.
                return Id;
            }
        }

        // Properties
        public string Version { get; private set; }
        public string Title { get; private set; }
        public string Id { get; private set; }
        public FileVersionInfo FileProperties { get; private set; }
        public string Path { get; private set; }

        internal void Free()
        {
            {
                if ((FileProperties is object))
                {
                    // Free only clears FileProperties; the other properties keep their values.
                    FileProperties = default;
                }
            }
        }

        public ReturnCode Execute(string directoryPath = "")
        {
            try
            {

                // Set working directory for the application
                if (!string.IsNullOrEmpty(directoryPath))
                {
                    // This changes the current directory of the whole process, and the change
                    // stays in effect after Execute returns.
                    System.IO.Directory.SetCurrentDirectory(directoryPath);
                }

                // Return application exit code
                return OS.Shell(Path);
            }
            catch (Exception ovErr)
            {
                // Path and directoryPath are logged as name/value pairs, and Log.Exception's
                // result becomes the return code.
                return Log.Exception(ovErr, new object[] { "Path", Path, "directoryPath", directoryPath });
            }
        }

        internal void Initialize(string id, string title, string version, string path, FileVersionInfo ovFileProperties)
        {
            // Set module cache properties
            Id = id;
            Title = title;
            Version = version;
            Path = path;
            FileProperties = ovFileProperties;
        }
    }
}

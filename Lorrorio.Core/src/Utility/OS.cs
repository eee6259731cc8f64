using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Management;

namespace Lorrorio.Core.Utility
{
    public static class OS
    {

        public static object CreateComObject(string progId, bool logExceptions = true)
        {
            // Mono has no COM activation; its CreateObject makes the class of the program's folder whose ProgId fits (a stand-in).
            if (Type.GetType("Mono.Runtime") != null)
                return Microsoft.VisualBasic.Interaction.CreateObject(progId);
            Type type = Type.GetTypeFromProgID(progId);
            if (type != null)
            {
                return Activator.CreateInstance(type);
            }

            System.TypeLoadException typeLoadException = new TypeLoadException("Type '" + progId + "' is not registered");
            if (logExceptions)
            {
                Log.Exception(typeLoadException, "progId", progId);
            }
            // The exception is thrown whether or not it was logged; logExceptions controls only
            // the logging.
            throw typeLoadException;
        }

        public static object CreateComObject(string library, string className)
        {
            return CreateComObject(library + "." + className);
        }

        public static ReturnCode Shell(string fileName)
        {
            return Shell(fileName, "");
        }

        public static ReturnCode Shell(string fileName, string arguments)
        {
            try
            {
                Log.Trace(fileName, "arguments", arguments);
                try { Process.Start(fileName, arguments); }
                // Mono is meant to hand a document or link it cannot run to the desktop's opener, as
                // Windows' shell does; the mono built here does not, so the opener is called here.
                catch (System.ComponentModel.Win32Exception) when (Environment.OSVersion.Platform == PlatformID.Unix) { Process.Start(new ProcessStartInfo("xdg-open", "\"" + fileName + "\" " + arguments) { UseShellExecute = false }); }
                return ReturnCode.Success;
            }
            catch (Exception exc)
            {
                return Log.Exception(exc, "fileName", fileName, "arguments", arguments);
            }
        }

        public static ReturnCode ShellAndWait(string fileName, string arguments = "")
        {
            try
            {
                Process process = new System.Diagnostics.Process();
                System.Diagnostics.ProcessStartInfo pi = process.StartInfo;
                pi.FileName = fileName;
                pi.Arguments = arguments;
                process.Start();
                process.WaitForExit();
                // WaitForExit blocks with no timeout. The exit code is interpreted through
                // ToReturnCode, so both 0 and 1 count as Success.
                return Cast.ToReturnCode(process.ExitCode);
            }
            catch (Exception exc)
            {
                return Log.Exception(exc, "fileName", fileName, "arguments", arguments);
            }
        }

        public static ReturnCode RunAsAdmin(string fileName)
        {
            return RunAsAdmin(fileName, "", true);
        }
        public static ReturnCode RunAsAdmin(string fileName, bool showWindow)
        {
            return RunAsAdmin(fileName, "", showWindow);
        }

        public static ReturnCode RunAsAdmin(string fileName, string arguments)
        {
            return RunAsAdmin(fileName, arguments, true);
        }

        /// <summary>
        /// Runs a program as an administrator and waits for it to exit
        /// </summary>
        /// <param name="fileName">The EXE to run as an administrator</param>
        /// <param name="arguments">An optional list of arguments to pass</param>
        /// <param name="showWindow">A value indicating whether to raise the window or not</param>
        /// <returns></returns>
        /// <remarks></remarks>
        public static ReturnCode RunAsAdmin(string fileName, string arguments, bool showWindow)
        {
            Log.Trace(fileName, "arguments", arguments, "showWindow", showWindow);

            try
            {
                Process process = new System.Diagnostics.Process();
                ProcessStartInfo startInfo = process.StartInfo;
                startInfo.FileName = fileName;
                startInfo.Arguments = arguments;
                startInfo.UseShellExecute = true;
                startInfo.WindowStyle = showWindow ? ProcessWindowStyle.Normal : ProcessWindowStyle.Hidden;
                // The "runas" verb needs UseShellExecute true and requests elevation. If the user
                // declines the prompt, Start throws and the result is Fail.
                startInfo.Verb = "runas";

                process.Start();
                process.WaitForExit();

                return Cast.ToReturnCode(process.ExitCode);
            }
            catch (Exception exc)
            {
                return Log.Exception(exc, "fileName", fileName, "arguments", arguments, "showWindow", showWindow);
            }
        }

        /// <summary>
        /// Gets a list of all child processes associated with the specificed ProcessId
        /// </summary>
        /// <param name="parentProcessId">The process id of the parent</param>
        /// <returns>Empty list or list of child processes</returns>
        public static List<Process> GetChildProcesses(int parentProcessId)
        {
            string query = string.Format("SELECT PROCESSID FROM WIN32_PROCESS WHERE PARENTPROCESSID = {0}", parentProcessId);
            List<Process> children = new List<Process>();

            using (ManagementObjectSearcher mos = new ManagementObjectSearcher(query))
            {
                foreach (ManagementBaseObject childProcessId in mos.Get())
                {
                    object value = childProcessId.Properties["PROCESSID"].Value;
                    if (value != null)
                    {
                        // GetProcessById throws if the child exited after the query, and that
                        // exception reaches the caller, since nothing here catches it.
                        Process process = Process.GetProcessById(Cast.ToInt(value));
                        if (process != null)
                        {
                            children.Add(process);
                        }
                    }
                }
            }
            return children;
        }

        /// <summary>
        /// Determines whether a process with the specified id is running
        /// </summary>
        /// <param name="processId"></param>
        /// <returns></returns>
        public static bool IsProcessRunning(int processId)
        {
            try
            {
                Process process = Process.GetProcessById(processId);
                return true;
            }
            catch (ArgumentException)
            {
                // GetProcessById signals "no such process" with ArgumentException.
                return false;
            }
            catch (Exception exc)
            {
                Log.Exception(exc);
            }
            return false;
        }
        #region Close Programs
        /// <summary>
        /// Provides tools for closing other running programs
        /// </summary>
        /// <remarks></remarks>
        public static class Programs
        {

            /// <summary>
            /// Closes all running applications which launch from the specified folder
            /// </summary>
            /// <param name="folder">The folder of unwanted applications to close</param>
            ///  <remarks>
            /// This method is greatly over-simplified for this implementation, but would be great to adapt into the core, and to also use for
            /// FindProcesses
            /// </remarks>
            public static void CloseByFolderName(string folder)
            {
                try
                {
                    if (!Directory.Exists(folder))
                    {
                        return;
                    }

                    List<string> apps = GetRunningApplications(folder);
                    foreach (string appName in apps)
                    {
                        // Processes are matched by file name without extension, so only those
                        // whose executable is in this folder are killed.
                        KillProcesses(appName, folder);
                    }
                }
                catch (Exception exc)
                {
                    Log.Exception(exc, "folder", folder);
                }
            }

            public static void CloseByName(string appName)
            {
                try
                {
                    KillProcesses(appName);
                }
                catch (Exception exc)
                {
                    Log.Exception(exc, "appName", appName);
                }
            }

            public static void CloseByNameAndFolder(string appName, string folder)
            {
                try
                {
                    KillProcesses(appName, folder);
                }
                catch (Exception exc)
                {
                    Log.Exception(exc, "appName", appName, "folder", folder);
                }
            }

            public static void CloseByPath(string path)
            {
                try
                {
                    if (!File.Exists(path))
                    {
                        return;
                    }

                    string folder = Path.GetDirectoryName(path);
                    string appName = Path.GetFileNameWithoutExtension(path);
                    CloseByNameAndFolder(appName, folder);
                }
                catch (Exception exc)
                {
                    Log.Exception(exc, "path", path);
                }

            }

            private static void KillProcesses(string appName)
            {
                Process[] processes = GetProcesses(appName);
                foreach (Process process in processes)
                {
                    try
                    {
                        process.Kill();
                    }
                    catch (Exception exc)
                    {
                        Log.Exception(exc, "appName", appName);
                    }
                }
            }

            private static void KillProcesses(string appName, string folder)
            {
                Process[] processes = GetProcesses(appName);
                foreach (Process process in processes)
                {
                    // MainModule can throw for processes of another bitness or privilege level;
                    // such a process is logged and skipped, and the loop continues.
                    try
                    {
                        string processFolder = Path.GetDirectoryName(process.MainModule.FileName);
                        if (Core.Folders.Folder.ComparePaths(processFolder, folder))
                        {
                            process.Kill();
                        }
                    }
                    catch (Exception exc)
                    {
                        Log.Exception(exc, "appName", appName, "folder", folder);
                    }
                }
            }

            private static Process[] GetProcesses(string appName)
            {
                return Process.GetProcessesByName(appName);
            }

            /// <summary>
            /// Returns a list of all applications launched from this folder
            /// </summary>
            /// <param name="folder"></param>
            /// <returns></returns>
            public static List<string> GetRunningApplications(string folder)
            {
                List<string> mReturn = new List<string>();
                List<string> allApps = GetAllApplications(folder);
                foreach (string app in allApps)
                {
                    if (IsRunning(app))
                    {
                        mReturn.Add(app);
                    }
                }
                return mReturn;
            }

            private static bool IsRunning(string appName)
            {
                return GetProcesses(appName).Length > 0;
            }

            private static List<string> GetAllApplications(string folder)
            {
                // Names are returned without ".exe", which is the form GetProcessesByName expects.
                return Directory.GetFiles(folder, "*.EXE").Select((fileName) => Path.GetFileNameWithoutExtension(fileName)).ToList();
            }
        }
        #endregion
    }
}

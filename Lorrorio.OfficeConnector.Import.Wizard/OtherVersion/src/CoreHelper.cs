/*
 * Lets the wizard load Lorrorio.Core and Lorrorio.CoreUI from a shared CoreCOM folder, then starts
 * the Core UI. Initialize attaches an AppDomain.AssemblyResolve handler once and then calls
 * InitializeEx, which starts AppUI and turns its known startup failures into user prompts. The
 * result is true only when startup succeeds or the follow-up action reports Success. Each resolve
 * request for one of the two listed names rereads the folder: the registry value if that directory
 * exists, otherwise the standard Program Files (x86) path.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;

using Microsoft.Win32;

using Lorrorio.Core;
using Lorrorio.CoreUI;

namespace Lorrorio.OC.Import.Wizard
{
    sealed class CoreHelper
    {
        /// <summary>
        /// Set on the first InitializeAssemblyResolver call, so repeated calls don't attach the
        /// handler a second time.
        /// </summary>
        static bool mInitialized = false;
        /// <summary>
        /// Simple names, without version or culture, that the resolver looks for; any other
        /// requested assembly is left to the runtime.
        /// </summary>
        static List<string> mAssembliesToLoad = new List<string> { "Lorrorio.Core", "Lorrorio.CoreUI" };
        private CoreHelper()
        {
        }
        /// <summary>
        /// Read again on every access, so a changed registry value takes effect at the next
        /// resolve. Directory.Exists is false for an empty or nonexistent path, which sends the
        /// lookup to StandardCoreComFolder.
        /// </summary>
        static string CoreComFolder
        {
            get
            {
                string result;
                string storedCoreComFolder;
                storedCoreComFolder = zzGetStoredCoreComFolder();
                if (Directory.Exists(storedCoreComFolder))
                {
                    result = storedCoreComFolder;
                }
                else
                {
                    result = StandardCoreComFolder;
                }
                return result;
            }
        }

        static string zzGetStoredCoreComFolder()
        {
            return GetConfigValue("CoreCOM");
        }
        /// <summary>
        /// Any failure while reading yields an empty string instead of an exception. That includes
        /// an absent key, where RegKeyConfig is null, and an absent value, where GetValue returns
        /// null.
        /// </summary>
        private static string GetConfigValue(string v)
        {
            string result;
            try
            {
                result = RegKeyConfig.GetValue("CoreCOM").ToString();
            }
            catch (Exception ex)
            {
                ProjectData.SetProjectError(ex);
                result = string.Empty;
                ProjectData.ClearProjectError();
            }
            return result;
        }

        /// <summary>
        /// Opens the current-user hive through the 32-bit registry view, read-only, and returns
        /// null when the subkey doesn't exist. The base key is disposed after the lookup, but the
        /// subkey it returned stays usable.
        /// </summary>
        static RegistryKey RegKeyConfig
        {
            get { 
                RegistryKey result;
                using (RegistryKey baseKey = RegistryKey.OpenBaseKey(RegistryHive.CurrentUser, RegistryView.Registry32))
                result = baseKey.OpenSubKey(@"Software\Event 1\Common\Config", false);
                return result;
            }

        }
        static string StandardCoreComFolder
        {
            get
            {
                return Path.Combine(Environment.GetFolderPath(System.Environment.SpecialFolder.ProgramFilesX86), @"Event 1\Common\CoreCOM\");
            }
        }

        /// <summary>
        /// The resolver is attached before InitializeEx runs, so that when code using
        /// Lorrorio.CoreUI types executes, those assemblies can be found in the CoreCOM folder.
        /// </summary>
        internal static bool Initialize(string family, string longTitle, string shortTitle)
        {
            InitializeAssemblyResolver();
            return InitializeEx(family, longTitle, shortTitle);
        }

        /// <summary>
        /// Kept separate from Initialize so that its references to AppUI and the Core exception
        /// types are only needed when it runs, after the resolver is attached. Each catch returns
        /// true only if its follow-up action reports ReturnCode.Success.
        /// </summary>
        static bool InitializeEx(string family, string longTitle, string shortTitle)
        {
            bool result;
            try
            {
                zzCheckForTraceGesture();
                global::Lorrorio.CoreUI.AppUI.Initialize(family, longTitle, shortTitle);
                result = true;
            }
            catch (SystemFolderNotDefinedException ex)
            {
                ProjectData.SetProjectError(ex);
                SystemFolderNotDefinedException iex;
                iex = ex;
                // Yes launches the administrator tool and returns whether the shell call
                // succeeded; any other answer falls through to the reinstall message.
                if (Messaging.AuditMessage("The system folder has not been specified. Do you want to set it now?", MessageBoxIcon.Question) == DialogResult.Yes)
                {
                    result = Utility.OS.Shell(Path.Combine(Folders.ProgramFiles.Common, @"Lorrorio.Core.Administrator.exe")) == ReturnCode.Success;
                    ProjectData.ClearProjectError();
                    return result;
                }
                result = Messaging.HandleUnexpected("Please re-install the application to specify the system folder.", iex) == ReturnCode.Success;
                ProjectData.ClearProjectError();
            }
            catch (SystemFolderNotFound ex2)
            {
                ProjectData.SetProjectError(ex2);
                SystemFolderNotFound iex2;
                iex2 = ex2;
                result = Messaging.HandleUnexpected("The system folder " + Utility.Str.Quote(Folders.System.Root, "\"") + " could not be accessed. It may be temporarily unavailable, or you may need to re-install the application to specify a valid alternative.", iex2) == ReturnCode.Success;
                ProjectData.ClearProjectError();
            }
            catch (Exception ex3)
            {
                ProjectData.SetProjectError(ex3);
                Exception iex3;
                iex3 = ex3;
                result = Messaging.HandleUnexpected(iex3) == ReturnCode.Success;
                ProjectData.ClearProjectError();
            }
            return result;
        }
        /// <summary>
        /// Holding Shift alone, with no other modifier, during startup turns on tracing and shows
        /// the application monitor.
        /// </summary>
        static void zzCheckForTraceGesture()
        {
            if (Control.ModifierKeys == Keys.Shift)
            {
                State.IsTracing = true;
                ApplicationMonitor.IsVisible = true;
            }
        }
        internal static void InitializeAssemblyResolver()
        {
            if (!mInitialized)
            {
                mInitialized = true;
                AppDomain.CurrentDomain.AssemblyResolve += new ResolveEventHandler(AssemblyResolveHandler);
            }
        }
        /// <summary>
        /// Reduces args.Name, such as "Lorrorio.Core, Version=..., Culture=...", to its simple
        /// name, then loads &lt;CoreComFolder&gt;\&lt;name&gt;.dll by exact path. Returning null
        /// for unlisted names or a missing file lets resolution fail normally or pass to another
        /// handler.
        /// </summary>
        private static Assembly AssemblyResolveHandler(object sender, ResolveEventArgs args)
        {
            Assembly result;

            string info = args.Name;
            info = new AssemblyName(info).Name;

            if (!mAssembliesToLoad.Contains(info))
                result = null;
            else
            {
                string ccf = CoreComFolder;
                string assPath = Path.Combine(ccf, info + @".dll" );
                if (!File.Exists(assPath))
                    result = null;
                else
                    result = Assembly.LoadFile(assPath);
            }
            return result;

        }
    }
}

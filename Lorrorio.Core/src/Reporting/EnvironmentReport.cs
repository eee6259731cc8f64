/*
 * Builds an environment report of label/value rows in three sections, for the application, the
 * company and the operating system, all filled by the constructor. Folder and file paths are
 * wrapped as local file links through HTMLHelper. The nested NetVersion class reads the registry
 * to name the highest installed .NET Framework. It uses the values under the v4\Full key when a
 * Release value exists there, and otherwise the last subkey name under NDP. OSType builds its text
 * from WMI's Win32_OperatingSystem class.
 */
using Lorrorio.Core;
using Lorrorio.Core.Utility;
using Lorrorio.Coreless;
using Lorrorio.Coreless.CompanyInfo.Assemblies;

using System;
using System.Collections.Generic;
using System.Linq;
using System.Management;
using System.Reflection;

namespace Lorrorio.Core.Reporting {
    /// <summary>
    /// Creates an HTML report of the application environment.
    /// </summary>
    public class EnvironmentReport : Lorrorio.Core.Reporting.BasicReport {
        static class NetVersion {
            /// <summary>
            /// Names the v4\Full key beneath cPre45RegKey, joined by iRegKey.Make; every post-4.5
            /// lookup reads from it.
            /// </summary>
            static readonly string cPost45RegKey = iRegKey.Make(cPre45RegKey, @"v4\Full");

            /// <summary>
            /// Returns the highest version of .net installed, or an error message if this could
            /// not be determined.
            /// </summary>
            public static string Highest {
                // Not cached: each read queries the registry again.
                get {
                    return GetHighestVersion();
                }
            }

            static string GetHighestVersion() {
                var registrySubKeys = iRegistry.GetSubKeyValues(Microsoft.Win32.RegistryHive.LocalMachine, cPost45RegKey);
                // Whether a Release value exists under v4\Full decides the path: with it the
                // 4.5-and-later lookup runs, without it the older subkey listing is used.
                var hasReleaseKey = registrySubKeys.Contains(cReleaseKey);

                var version = hasReleaseKey ? GetHighestPost45Version() : GetHighestPre45Version();
                return version;
            }

            static string GetHighestPost45Version() {
                // A non-empty Version string is returned as is; only when it is missing is the
                // Release number mapped through the tables below.
                var releaseVersion = TryGetVersionFromRegistry();
                if (!String.IsNullOrEmpty(releaseVersion))
                    return releaseVersion;

                var releaseKey = Cast.ToInt(Reg.GetValue(Microsoft.Win32.RegistryHive.LocalMachine, cPost45RegKey, cReleaseKey));
                return CheckFor45DotVersion(releaseKey);
            }

            static string TryGetVersionFromRegistry() {
                var result = iRegistry.GetSubKeyValue(Microsoft.Win32.RegistryHive.LocalMachine, cPost45RegKey, cVersionKey);
                return result;
            }

            /// <summary>
            /// The same framework version has different Release numbers on Windows 10 and
            /// elsewhere, so the table is picked by OS; for example 4.7.1 is 461308 on Windows 10
            /// but 461310 on other systems.
            /// </summary>
            static string CheckFor45DotVersion(int releaseKey) {
                var isWin10 = IsWindows10;
                // This code was taken directly from https://msdn.microsoft.com/en-us/library/hh925568(v=vs.110).aspx
                if (!isWin10)
                    return CheckFor45DotVersionInOtherOS(releaseKey);
                else
                    return CheckFor45DotVersionInWin10(releaseKey);
            }

            static string CheckFor45DotVersionInOtherOS(int releaseKey) {
                switch (releaseKey) {
                    case 461310:
                        return "4.7.1";
                    case 460805:
                        return "4.7";
                    case 394806:
                        return "4.6.2";
                    case 394271:
                        return "4.6.1";
                    case 393297:
                        return "4.6";
                    case 528049:
                        return "4.8.03761";
                    default:
                        return CheckFor45DotVersionCommon(releaseKey);
                }
            }

            static string CheckFor45DotVersionInWin10(int releaseKey) {
                switch (releaseKey) {
                    case 461308:
                        return "4.7.1";
                    case 460798:
                        return "4.7";
                    case 394802:
                        return "4.6.2";
                    case 394254:
                        return "4.6.1";
                    case 393295:
                        return "4.6";
                    default:
                        return CheckFor45DotVersionCommon(releaseKey);
                }
            }

            /// <summary>
            /// Shared by both OS tables for the 4.5 releases, with two numbers mapping to 4.5.1.
            /// Any unmatched number returns a message instead of throwing, so Highest may hold text
            /// that is not a version.
            /// </summary>
            static string CheckFor45DotVersionCommon(int releaseKey) {
                switch (releaseKey) {
                    case 378675:  // .NET 4.5.1 installed with Windows 8.1
                    case 378758:  // .NET 4.5.1 installed on Windows 8, Windows 7 SP1, or Windows Vista SP2
                        return "4.5.1";
                    case 378389:
                        return "4.5";
                    case 379893:
                        return "4.5.2";
                    default:
                        return $"Could not recognize installed .net framework";
                }
            }

            /// <summary>
            /// Detected by the ProductName registry value beginning with "Windows 10", read again
            /// on each access.
            /// </summary>
            static bool IsWindows10 {
                get {
                    var productName = Reg.GetValue(Microsoft.Win32.RegistryHive.LocalMachine, @"SOFTWARE\Microsoft\Windows NT\CurrentVersion", @"ProductName");
                    var result = productName.StartsWith("Windows 10");
                    return result;
                }
            }

            static string GetHighestPre45Version() {
                // regedit: HKEY_LOCAL_MACHINE\SOFTWARE\Microsoft\NET Framework Setup\NDP
                // key "OPV" has value "v4.0", which holds the version number for .net 4.0
                string[] versions = iRegistry.GetSubKeyNames(Microsoft.Win32.RegistryHive.LocalMachine, cPre45RegKey);
                // Takes the last subkey name as the highest, relying on the order of the returned
                // array; names v2.0.50727, v3.5, v4 yield "4". With no subkeys the index is -1 and
                // the access throws.
                string highest = versions[versions.Length - 1];

                //strip off the "v" and return the result
                return highest.Remove(0, 1);
            }
        }

        /// <summary>
        /// Sets the report key, then fills the sections in order: application, company, operating
        /// system. Every value is gathered once, here, so the report reflects the moment of
        /// construction.
        /// </summary>
        public EnvironmentReport() {
            Key = "Environment Report";

            AddApplicationSection();
            AddCompanySection();
            AddOperatingSystemSection();
        }

        void AddApplicationSection() {
            // Add with an empty value returns the section's collection, which is kept in the
            // property so rows can be added beneath it.
            ApplicationInfo = Add("Application", "");
            ApplicationInfo.Add("Title:", App.LongTitle);
            ApplicationInfo.Add("Folder:", HTMLHelper.LocalFileLink(Lorrorio.Core.Folders.AppData.Application(Lorrorio.Core.Folders.AppData.Scope.AllUsers)));
            ApplicationInfo.Add("Version:", App.Version);

            var rootAssembly = App.RootAssembly;
            // Reports where the root assembly was loaded from, whereas the company section reports
            // this library's own assembly.
            ApplicationInfo.Add("Loaded From:", Assemblies.SourcePath(rootAssembly));
        }

        void AddCompanySection() {
            CompanyInfo = Add(Company.ShortName, "");
            CompanyInfo.Add("System Folder:", HTMLHelper.LocalFileLink(Lorrorio.Core.Folders.System.Root));
            CompanyInfo.Add("Common Folder:", HTMLHelper.LocalFileLink(Lorrorio.Core.Folders.AppData.Common(Lorrorio.Core.Folders.AppData.Scope.AllUsers)));
            CompanyInfo.Add("Log File:", HTMLHelper.LocalFileLink(Log.FilePath));
            CompanyInfo.Add("Core Folder:", HTMLHelper.LocalFileLink(Lorrorio.Coreless.CompanyInfo.Assemblies.KnownAssemblies.CoreFolder));

            //returns path of the current assembly, not exe
            var companyCoreAssembly = Assembly.GetExecutingAssembly();
            CompanyInfo.Add("Loaded From:", Assemblies.SourcePath(companyCoreAssembly));
        }

        void AddOperatingSystemSection() {
            OperatingSystemInfo = Add("Operating System", "");
            OperatingSystemInfo.Add("Type:", OSType);
            OperatingSystemInfo.Add("System Folder:", HTMLHelper.LocalFileLink(Environment.SystemDirectory));
            OperatingSystemInfo.Add("Computer Name:", Environment.MachineName);
            OperatingSystemInfo.Add("User Name:", Environment.UserName);
            // ToString() without a format uses the current culture, so the layout follows the
            // machine's settings.
            OperatingSystemInfo.Add("System Date/Time:", DateTime.Now.ToString());
            OperatingSystemInfo.Add("Latest .Net version:", NetVersion.Highest);
        }

        /// <summary>
        /// Gets the OS type using Windows Management Information
        /// http://www.codeproject.com/Articles/29665/How-To-Detect-Windows-OS-Using-C-2
        /// </summary>
        /// <returns>e.g. Microsoft Windows XP Professional  5.1.2600  Service Pack 3</returns>
        static string OSType {
            get {
                // Only the first instance is read; with none, the empty string is returned.
                var collection = new ManagementClass("Win32_OperatingSystem");

                foreach (ManagementObject obj in collection.GetInstances()) {
                    var properties = obj.Properties;
                    // Null properties interpolate as empty text, so caption C, version V and no
                    // CSDVersion give "C V, " with the comma kept.
                    var result = $"{properties["Caption"].Value} {properties["Version"].Value}, {properties["CSDVersion"].Value}";
                    return result;
                }

                return string.Empty;
            }
        }

        /// <summary>
        /// Not assigned anywhere in this class.
        /// </summary>
        public string Title { get; set; }

        public Collections.HierarchicalCollection ApplicationInfo { get; private set; }
        public Collections.HierarchicalCollection CompanyInfo { get; private set; }
        public Collections.HierarchicalCollection OperatingSystemInfo { get; private set; }

        /// <summary>
        /// Registry names used by NetVersion: the Release and Version value names under v4\Full,
        /// and the NDP key that lists older versions.
        /// </summary>
        const string cReleaseKey = "Release";
        const string cPre45RegKey = @"SOFTWARE\Microsoft\NET Framework Setup\NDP";
        const string cVersionKey = "Version";
    }
}

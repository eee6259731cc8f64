/*
 * Holds company-wide constants, the application family codes, and program-files paths built by
 * appending DataFolderName to roots supplied by iDirectory. AppFamily.FromFrame classifies a stack
 * frame by substrings of its assembly's full name. The assembly registry's stack walk uses that
 * code to choose which registered apps to try.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using Lorrorio.Coreless.Utility;

namespace Lorrorio.Coreless.CompanyInfo
{
    /// <summary>
    /// Includes information such as the legal name and the product short name that is trademarked.
    /// Includes application ids to identify the shared assemblies and all the application assemblies.
    /// </summary>
    public static class iCompany
    {
        public static readonly String DefaultFax = "(555) 010-0102";
        public static readonly String DefaultMainPhoneNumber = "(555) 010-0101";
        public static readonly String DefaultOnlineMeetingUrl = "http://event1software.meetings.example";
        public static readonly String DefaultSalesPhoneNumber = "(555) 010-0100";
        public static readonly String DefaultShortName = "Event 1 Software";
        public static readonly String DefaultLegalName = DefaultShortName + ", Inc";
        public static readonly String DefaultWebsite = "http://www.event1software.example";
        /// <summary>
        /// CompanyPathUnder appends this under each program-files root, so it is part of every path
        /// property below.
        /// </summary>
        public const string DataFolderName = "Event 1";

        public static class AppFamily
        {
            public const string Common = "Common";
            public const string Dittobase = "Dittobase";
            public const string Forecast = "Forecast";
            public const string LibertyReports = "LR";
            public const string OfficeConnector = "OC2";
            public const string Internal = "Internal";
            public const string Integrator = "Integrator";
            public const string Test = "Test";

            // Identify product family by the full name of the assembly
            internal static string FromFrame(StackFrame frame)
            {
                // The assembly's full display name, including its version and token parts, is the
                // text that gets matched.
                var asm = frame.GetMethod().ReflectedType.Assembly;
                return FromFileName(asm.FullName);
            }

            /// <summary>
            /// The checks run in order, are case-sensitive, and the first hit wins, so a name
            /// matching an earlier substring returns that family even if it also contains Core.
            /// Core also matches this library's own name, which therefore maps to Common. When
            /// nothing matches, the result is an empty string, which no family case accepts.
            /// </summary>
            private static string FromFileName(string fileName)
            {
                if (fileName.Contains("LibertyReports"))
                    return LibertyReports;

                if (fileName.Contains("OfficeConnector"))
                    return OfficeConnector;

                if (fileName.Contains("Core"))
                    return Common;

                if (fileName.Contains(Common))
                    return Common;

                if (fileName.Contains(Assemblies.AppRootAssemblies.OC.SageMenuIntegration))
                    return OfficeConnector;

                return string.Empty;
            }
        }

        /// <summary>
        /// C:\Program Files (x86)\Event 1\Common
        /// </summary>
        public static string CommonProgramFiles
        {
            // This goes through ProgramFiles, so it follows whatever root iDirectory.ProgramFiles
            // reports rather than a fixed bitness.
            get { return Path.Combine(ProgramFiles, "Common"); }
        }

        /// <summary>
        /// C:\Program Files (x86)\Event 1\Common
        /// </summary>
        public static string CommonProgramFiles32
        {
            get
            { return Path.Combine(ProgramFiles32, "Common"); }
        }

        /// <summary>
        /// C:\Program Files\Event 1\Common
        /// </summary>
        public static string CommonProgramFiles64
        {
            get
            { return Path.Combine(ProgramFiles64, "Common"); }
        }

        /// <summary>
        /// C:\Program Files (x86)\Event 1
        /// </summary>
        public static string ProgramFiles
        {
            get { return CompanyPathUnder(iDirectory.ProgramFiles); }
        }

        /// <summary>
        /// C:\Program Files (x86)\Event 1
        /// </summary>
        public static string ProgramFiles32
        { get { return CompanyPathUnder(iDirectory.ProgramFiles32); } }

        /// <summary>
        /// C:\Program Files\Event 1
        /// </summary>
        public static string ProgramFiles64
        { get { return CompanyPathUnder(iDirectory.ProgramFiles64); } }

        private static string CompanyPathUnder(string parentFolder)
        {
            // Path.Combine adds a separator only when needed, so a root with or without a trailing
            // backslash gives the same result.
            return Path.Combine(parentFolder, iCompany.DataFolderName);
        }
    }
}

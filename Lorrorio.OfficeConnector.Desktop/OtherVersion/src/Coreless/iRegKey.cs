/*
 * Builds backslash-delimited registry key paths under SOFTWARE and the company data folder; Make
 * joins any parts with the same delimiter.
 */
using System;
using Microsoft.Win32;

namespace Coreless
{
    static internal class iRegKey
    {
        public const String Delimiter = @"\";
        public const String CommonConfigFolderName = "Config";

        internal static string Make(params object[] pathParts)
        {
            return String.Join(Delimiter, pathParts);
        }

        /// <summary>
        /// Static initializers run in textual order, so Root must stay above Common and
        /// CommonConfig, which read it.
        /// </summary>
        public static readonly String Root = @"SOFTWARE\" + iCompany.DataFolderName;
        public static readonly String Common = Root + Delimiter + "Common";
        public static readonly String CommonConfig = String.Join(Delimiter, Common, CommonConfigFolderName);
    }
}

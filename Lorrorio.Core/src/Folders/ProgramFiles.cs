/*
 * Keeps ApplicationsRoot as an Obsolete alias that returns Company.ProgramFiles, so existing
 * callers keep working.
 */
using System;
using Microsoft.Win32;
using Ionic.Zip;
using Lorrorio.Core.Utility;

namespace Lorrorio.Core.Folders
{
    public static class ProgramFiles
    {
        [Obsolete("ApplicationsRoot is deprecated, please use Company.ProgramFiles instead. (2019-05-28)")]
        public static string ApplicationsRoot => Company.ProgramFiles;
    }
}

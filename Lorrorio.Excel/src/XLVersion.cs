/*
 * Maps Excel version text such as "16.0" to an ExcelVersion value by its major number and turns
 * that value into a display name. Description relies on CnvVersionTextToEnum and falls back to the
 * input text for versions it does not name. Failures are logged and give a fallback result instead
 * of an exception.
 */
using System;
using Log = Lorrorio.Core.Log;
using Cast = Lorrorio.Core.Utility.Cast;
using Str = Lorrorio.Core.Utility.Str;

namespace Lorrorio.Excel
{
    public static class XLVersion
    {
        public static ExcelVersion CnvVersionTextToEnum(string version)
        {
            string majorVersion = string.Empty;
            try
            {
                Log.Trace(nameof(version), version);
                // The item Str.ExtractStrList takes from the dot-separated text, traced next, is
                // the major number used in the switch.
                majorVersion = Str.ExtractStrList(version, 1, ".", "\"");

                Log.Trace(nameof(majorVersion), majorVersion);

                // Major numbers without a case, such as 13, map to Unknown. For example "15.0"
                // gives 15 and so V2013.
                switch (Cast.ToInt(majorVersion))
                {
                    case 8:
                        return ExcelVersion.V97;
                    case 9:
                        return ExcelVersion.V2000;
                    case 10:
                        return ExcelVersion.XP;
                    case 11:
                        return ExcelVersion.V2003;
                    case 12:
                        return ExcelVersion.V2007;
                    case 14:
                        return ExcelVersion.V2010;
                    case 15:
                        return ExcelVersion.V2013;
                    case 16:
                        return ExcelVersion.V2016;
                    default:
                        return ExcelVersion.Unknown;
                }
            }
            catch (Exception exc)
            {
                Log.Exception(exc, nameof(version), version, nameof(majorVersion), majorVersion);
                // Exceptions return the enum value numbered 0, not Unknown.
                return 0;
            }
        }

        public static string Description(string version)
        {
            try
            {
                switch (CnvVersionTextToEnum(version))
                {
                    case ExcelVersion.V97:
                        return "Excel 97";
                    case ExcelVersion.V2000:
                        return "Excel 2000";
                    case ExcelVersion.V2003:
                        return "Excel 2003";
                    case ExcelVersion.V2007:
                        return "Excel 2007";
                    case ExcelVersion.V2010:
                        return "Excel 2010";
                    case ExcelVersion.V2013:
                        return "Excel 2013";
                    case ExcelVersion.V2016:
                        return "Excel 2016";
                    // Unknown and XP both land here and return the input. For example "10.0" maps
                    // to XP and comes back as "10.0".
                    default:
                        return version;
                }
            }
            catch (Exception exc)
            {
                Log.Exception(exc, nameof(version), version);
                // Reached only if CnvVersionTextToEnum itself throws past its own catch.
                return string.Empty;
            }
        }
    }
}

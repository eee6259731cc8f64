/*
 * Converts between byte counts and units that are powers of 1024, and formats a byte count as
 * readable text. The unit enum's position is used as the exponent, and undefined enum values
 * return -1. LookupConvTo turns unit text back into the enum, and the column sorter relies on it
 * to compare displayed sizes.
 */
using System;

internal static class iFileSize
{
    /// <summary>
    /// Each member's value is its power of 1024: B = 0 (1), KB = 1 (1024), MB = 2 (1048576), and so
    /// on.
    /// </summary>
    public enum convTo { B, KB, MB, GB, TB, PB, EB, ZI, YI }

    /// <summary>
    /// Expects lower-case text. Anything else, including "bytes", is traced and treated as B.
    /// </summary>
    public static convTo LookupConvTo(string svConvTo)
    {
        switch (svConvTo)
        {
            case "b": 
                return convTo.B;
            case "kb": 
                return convTo.KB;
            case "mb": 
                return convTo.MB;
            case "gb": 
                return convTo.GB;
            case "tb": 
                return convTo.TB;
            case "pb": 
                return convTo.PB;
            case "eb": 
                return convTo.EB;
            case "zi": 
                return convTo.ZI;
            case "yi": 
                return convTo.YI;
                default:
                    Lorrorio.Core.Log.Trace("Unknown file size enumeration", "svConvTo", svConvTo);
                    return convTo.B;
        }
    }

    public static int ConvertBytes(int ivBytes, convTo evConvertTo)
    {
        if (Enum.IsDefined(typeof(convTo), evConvertTo))
        {
            // The result is truncated toward zero by the cast: 1536 bytes in KB is 1.5, which
            // becomes 1.
            return (int)(ivBytes / Math.Pow(1024, (int)evConvertTo));
        }
        else
        {
            Lorrorio.Core.Log.Trace("Undefined file size enumeration.", "evConvertTo", evConvertTo);
            return -1;
        }
    }

    public static long ConvertBytes(long ivBytes, convTo evConvertTo)
    {
        if (Enum.IsDefined(typeof(convTo), evConvertTo))
        {
            // Same as the int overload; the cast to long truncates in the same way.
            return (long)(ivBytes / Math.Pow(1024, (int)evConvertTo));
        }
        else
        {
            Lorrorio.Core.Log.Trace("Undefined file size enumeration.", "evConvertTo", evConvertTo);
            return -1;
        }
    }

    /// <summary>
    /// Returns a double, so large units do not overflow: 3 GB gives 3 × 1024³ = 3221225472.
    /// </summary>
    public static double ConvertToBytes(int ivValue, convTo evConvertTo)
    {
        if (Enum.IsDefined(typeof(convTo), evConvertTo))
        {
            return (ivValue * Math.Pow(1024, (int)evConvertTo));
        }
        else
        {
            Lorrorio.Core.Log.Trace("Undefined file size enumeration.", "evConvertTo", evConvertTo);
            return -1;
        }
    }

    /// <summary>
    /// Picks the largest unit the size reaches and labels it. Examples: 500 gives "500 bytes", 1536
    /// gives "1 KB" (truncated, so Math.Round has nothing to round), and 5242880 gives "5 MB".
    /// </summary>
    public static string ConvertSize(int fileSize)
    {
        try
        {
            const int oneKb = 1024;
            const int oneMb = oneKb * 1024;
            const int oneGb = oneMb * 1024;
            const long oneTb = oneGb * (long)1024;
            const long onePb = oneTb * 1024;

            double convertedValue;
            if (fileSize < oneKb)
            {
                convertedValue = ConvertBytes(fileSize, convTo.B);
                // -1 is the failure signal from ConvertBytes, so a null return means no text could
                // be made.
                if (convertedValue == -1) return null;

                return Math.Round(convertedValue).ToString() +" bytes";
            }

            if ((fileSize >= oneKb) && (fileSize < oneMb))
            {
                convertedValue = ConvertBytes(fileSize, convTo.KB);
                if (convertedValue == -1) return null;

                return Math.Round(convertedValue).ToString() + " KB";
            }

            if ((fileSize >= oneMb) && (fileSize < oneGb))
            {
                convertedValue = ConvertBytes(fileSize, convTo.MB);
                if (convertedValue == -1) return null;

                return Math.Round(convertedValue).ToString() + " MB";
            }

            if ((fileSize >= oneGb) && (fileSize < oneTb))
            {
                convertedValue = ConvertBytes(fileSize, convTo.GB);
                if (convertedValue == -1) return null;

                return Math.Round(convertedValue).ToString() + " GB";
            }

            if ((fileSize >= oneTb) && (fileSize < onePb))
            {
                convertedValue = ConvertBytes(fileSize, convTo.PB);
                if (convertedValue == -1) return null;

                return Math.Round(convertedValue).ToString() + " TB";
            }

            // Reached when no range matched.
            return null;
        }
        catch (Exception ex)
        {
            Lorrorio.Core.Log.Exception(ex, "fileSize", fileSize);
            throw;
        }
    }
}

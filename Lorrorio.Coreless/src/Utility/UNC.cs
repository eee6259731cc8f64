using System;
using System.Net;

namespace Lorrorio.Coreless.Utility
{
    public static class UNC
    {
        /// <summary>
        /// Returns True if the first character is a letter and length = 1 or the second character is a colon.
        /// </summary>
        public static bool IsLogicalPathFormat(String path)
        {
            if (String.IsNullOrEmpty(path))
                return false;

            // The first character must be an ASCII letter, so "1:" and "\\server" fail here.
            if (!iStr.IsAlpha(path.Substring(0, 1)))
                return false;

            // A lone letter such as "C" is accepted; anything longer needs a colon second, e.g.
            // "C:\x".
            if (path.Length > 1 && path.Substring(1, 1) != ":")
                return false;

            return true;
        }

        /// <summary>
        /// True when path holds a double back slash followed by a computer name and a share name.
        /// </summary>
        public static bool IsUNCPathFormat(String path)
        {
            // \\ComputerName or IP address\ShareName
            return System.Text.RegularExpressions.Regex.IsMatch(path, @"(\\\\[a-zA-Z-_0-9.]+\\[a-zA-Z-_0-9]+)");
        }

        /// <summary>
        /// Returns the host name for the IP address, or the address itself when it can't be translated.
        /// </summary>
        public static string GetHostNameFromIpAddress(String ipAddress)
        {
            try
            {
                IPHostEntry x = Dns.GetHostEntry(ipAddress); // Returns System.Net.IPHostEntry
                return x.HostName;
            }
            catch (Exception ex)
            {
                // Lookup failures are traced and swallowed, so callers always get a string back:
                // either the host name or their own input.
                iLog.Trace("Unable to translate the IP address to a host name", "ipAddress", ipAddress, "Message", ex.Message);
                return ipAddress;
            }
        }
    }
}

using System;
using System.IO;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Xml.Schema;
using Microsoft.Win32;
using Lorrorio.Core.Utility;
using E1 = Lorrorio.Core;

namespace Lorrorio.Core
{
    public class HTMLHelper
    {
        public static string LocalFileLink(string path)
        {
            try
            {
                path = path.UnQuote();
                // A link is made when the file exists or just its folder exists. The href is
                // escaped, but the visible text is the raw path. Any exception is logged and the
                // path is returned unlinked.
                return (File.Exists(path) || Directory.Exists(Path.GetDirectoryName(path))) ? "<a href=\"file://" + FormatQueryValue(path) + "\">" + path + "</a>" : path;
            }
            catch (Exception ex)
            {
                Log.Exception(ex, "path", path);
                return path;
            }
        }

        public static string FormatQueryValue(string Value)
        {
            int intAscII;
            string sChar;
            string sValue = string.Empty;

            for (int i = 0; i < Value.Length; i++)
            {
                sChar = Value.Substring(i, 1);
                intAscII = sChar[0];
                // Keep Alphabetical and numerical characters
                if (intAscII < 48 || (intAscII > 57 && intAscII < 65) || (intAscII > 90 && intAscII < 97) || intAscII > 122)
                {
                    // Every character outside 0-9, A-Z and a-z becomes % plus its UTF-16 code in
                    // at least two hex digits. For example, "C:\a b" gives "C%3A%5Ca%20b", and a
                    // character above 0xFF gives more than two digits.
                    var hex = intAscII.ToString("X2");
                    sChar = "%" + hex;
                }
                sValue += sChar;
            }

            return sValue;
        }

        public static string Encode(string html)
        {
            // The ampersand is replaced first so that the ampersands in the later entities are not
            // escaped again. Only Environment.NewLine sequences, not lone line feeds, become <br>.
            string encodedText = html.Replace("&", "&amp;");
            encodedText = encodedText.Replace("<", "&lt;");
            encodedText = encodedText.Replace(">", "&gt;");
            encodedText = encodedText.Replace(@"""", "&quot;");
            encodedText = encodedText.Replace(Environment.NewLine, @"<br>");
            return encodedText;
        }
    }
}

using System;
using System.IO;
using System.Xml;
using Lorrorio.Core.Utility;

namespace Lorrorio.Core.Net
{
    /// <summary>
    /// Reads an encrypted XML info file once, in the static constructor, and answers value lookups
    /// by XPath under the E1WebInfo root. When loading fails, mInfoFile stays null.
    /// </summary>
    public static class WebInfo
    {
        #region Core
        private const string cRootKey = "E1WebInfo";
        private const string cCommonKey = "E1Common";

        private static XmlDocument mInfoFile;
        public static readonly string LocalFile;
        private static string mCryptKey;


        /// <summary>
        /// Every load failure is logged and swallowed, so the type still initializes. After that,
        /// the defaulting getters return their defaults and the Required getters throw.
        /// </summary>
        static WebInfo()
        {
            LocalFile = Path.Combine(Folders.AppData.ComponentResources(Folders.AppData.Scope.AllUsers), Company.InfoFile);
            // This key must match the one the info file was encrypted with. If it doesn't,
            // decryption yields text that fails the root-element check.
            mCryptKey = "YOUR_INFO_FILE_KEY";
            try
            {
                LoadWebInfoDocument();
            }
            catch (FileNotFoundException x)
            {
                Log.Exception(x, "Default values will be used wherever possible, but exceptions will be thrown for WebInfo methods that do not have default values.  An attempt to download a replacement will be made, but you will need to close and reopen the application for it to take effect.");
            }
            catch (InvalidFileFormatException x)
            {
                Log.Exception(x, "Default values will be used wherever possible, but exceptions will be thrown for WebInfo methods that do not have default values.  An attempt to download a replacement will be made, but you will need to close and reopen the application for it to take effect.");
            }
            catch (Exception x)
            {
                Log.Exception(x, "Default values will be used wherever possible, but exceptions will be thrown for WebInfo methods that do not have default values.  An attempt to download a replacement will be made, but you will need to close and reopen the application for it to take effect.");
            }
        }

        private static void LoadWebInfoDocument()
        {
            var file = LocalFile;
            if (!File.Exists(file))
            {
                throw new FileNotFoundException("The following file is required but not found: '" + file + "'.", file);
            }
            var infoString = GetDecryptedInfoFromFile(file);
            // This check is what catches a wrong key or a corrupt file, since
            // GetDecryptedInfoFromFile returns an empty string on failure instead of throwing. The
            // trailing space requires the root element to have attributes.
            if (!infoString.StartsWith("<E1WebInfo ", StringComparison.OrdinalIgnoreCase))
            {
                throw new InvalidFileFormatException("Unable to decrypt '" + file + "'.");
            }
            mInfoFile = XmlHelper.CreateDocument(infoString);
        }

        /// <summary>
        /// Returns an empty string on any error, so the caller has to validate the result rather
        /// than rely on an exception.
        /// </summary>
        private static string GetDecryptedInfoFromFile(string file)
        {
            try
            {
                var encryptedString = Files.GetStringFromFile(file);
                // The Substring call throws for content shorter than 10 characters. The catch
                // below then turns that into an empty result.
                Log.Trace(file, "encrypted", encryptedString.Substring(0, 10) + "...");
                var result = Utility.Encryption.Decrypt.RijndaelBase64(encryptedString, mCryptKey);
                return result;
            }
            catch (Exception x)
            {
                Log.Exception(x, "file", file);
                return string.Empty;
            }
        }
        #endregion

        #region Remote locations
        public static string RemoteUri
        {
            // A CommonConfig "InfoFile" setting can redirect to another remote file, for example
            // the test file. Without it, the production name is used.
            get { return DownloadUrl(CommonConfig.Get("InfoFile", RemoteProductionFileName)); }
        }

        public static string RemoteProductionUri
        {
            get { return DownloadUrl(RemoteProductionFileName); }
        }

        public static string RemoteTestUri
        {
            get { return DownloadUrl("e1cfg-test.html"); }
        }

        private static string RemoteProductionFileName
        {
            get { return "e1cfg.html"; }
        }

        /// <summary>
        /// Example: "e1cfg.html" becomes the company website URL for "downloads/e1cfg.html".
        /// </summary>
        public static string DownloadUrl(string remoteFileName)
        {
            return Company.WebsiteUrl("downloads/" + remoteFileName);
        }

        #endregion

        #region Retrieve values from E1WebInfoDoc
        /// <summary>
        /// Get app-specific value from _info.E1WebInfoDoc file, or return default provided if something goes wrong.
        /// </summary>
        /// <param name="default">Value to return even if the retrieval fails.</param>
        /// <param name="keyNames">Array of key names to be retrieved in order</param>
        public static string GetAppValue(string Default, params string[] KeyNames)
        {
            return zzGetValue(Default, App.Family, KeyNames);
        }

        /// <summary>
        /// Get app-specific value from _info.E1WebInfoDoc file, or throw an exception if something goes wrong.
        /// </summary>
        /// <param name="keyNames">Array of key names to be retrieved in order</param>
        public static string GetAppValueRequired(params string[] KeyNames)
        {
            return zzGetValueUnsafe(App.Family, KeyNames) ?? "";
        }

        /// <summary>
        /// Get common value from _info.E1WebInfoDoc file, or return default provided if something goes wrong.
        /// </summary>
        /// <param name="default">Value to return even if the retrieval fails.</param>
        /// <param name="keyNames">Array of key names to be retrieved in order</param>
        public static string GetCommonValue(string Default, params string[] KeyNames)
        {
            return zzGetValue(Default, cCommonKey, KeyNames);
        }

        /// <summary>
        /// Returns Default both when the lookup fails and when the stored text isn't a valid int.
        /// </summary>
        public static int GetCommonValue(int Default, params string[] KeyNames)
        {
            var result = zzGetValue(Default.ToString(), cCommonKey, KeyNames);
            if (int.TryParse(result, out var value))
            {
                return value;
            }
            return Default;
        }

        /// <summary>
        /// bool.TryParse accepts only "True" or "False", in any case. Anything else falls back to
        /// Default.
        /// </summary>
        public static bool GetCommonValue(bool Default, params string[] KeyNames)
        {
            var result = zzGetValue(Default.ToString(), cCommonKey, KeyNames);
            if (bool.TryParse(result, out var value))
            {
                return value;
            }
            return Default;
        }

        /// <summary>
        /// Get common value from _info.E1WebInfoDoc file, or throw an exception if something goes wrong.
        /// </summary>
        /// <param name="keyNames">Array of key names to be retrieved in order</param>
        public static string GetCommonValueRequired(params string[] KeyNames)
        {
            return zzGetValueUnsafe(cCommonKey, KeyNames) ?? "";
        }

        /// <summary>
        /// Get value from _info.E1WebInfoDoc file, or return default provided if something goes wrong.
        /// </summary>
        /// <param name="defaultValue">Value to return even if the retrieval fails.</param>
        /// <param name="parentKey">Value for top key.</param>
        /// <param name="keyNames">Array of key names to be retrieved in order</param>
        private static string zzGetValue(string defaultValue, string parentKey, string[] subKeys)
        {
            try
            {
                return zzGetValueUnsafe(parentKey, subKeys) ?? defaultValue;
            }
            catch
            {
                return defaultValue;
            }
        }

        /// <summary>
        /// Get value from _info.E1WebInfoDoc file, or throw an exception if something goes wrong.
        /// </summary>
        /// <param name="parentKey">Value for top key.</param>
        /// <param name="subKeys">Array of key names to be retrieved in order</param>
        private static string zzGetValueUnsafe(string parentKey, string[] subKeys)
        {
            // The last subKey is an attribute name and the earlier ones are element names.
            // Example: ("A","B","c") under parent P reads attribute c of E1WebInfo/P/A/B.
            var lastPosition = subKeys.GetUpperBound(0);
            // GetUpperBound returns -1 for an empty array, so at least one key is required.
            if (lastPosition < 0)
            {
                throw new ArgumentException("You must supply at least one value via subKeys.");
            }
            var path = cRootKey + "/" + parentKey;
            for (var position = 0; position < lastPosition; position++)
            {
                Str.AppendText(ref path, subKeys[position], "/");
            }
            // A missing node returns null, and the next line then throws NullReferenceException.
            // The lookup also throws when the document never loaded.
            var element = (XmlElement)mInfoFile.SelectSingleNode(path);
            // A missing attribute gives null, which zzGetValue turns into its default.
            return element.GetAttributeNode(subKeys[lastPosition])?.Value;
        }
        #endregion
    }
}

using Lorrorio.Core.Utility;
using Lorrorio.Core.Utility.Encryption;

using System;
using System.Xml;
using System.IO;
using Ionic.Zip;

namespace Lorrorio.Core {
	/// <summary>
	/// Offers a centralized place to access miscellaneous information/settings. Many of these settings pertain to the software as a whole. 
	/// Unless you are making changes to the software architecture, you would access these settings through these methods.
	/// The settings are read once from the encrypted local info file. When that file is missing or cannot be decrypted,
	/// default values are used wherever possible.
	/// </summary>
	public static class WebInfo {

		/// <summary>
		/// Root element name of the decrypted file; every lookup path starts with it, and the load
		/// check expects the text to begin with this element.
		/// </summary>
		private const string smcRootKey = "E1WebInfo";
		private const string smcCommonKey = "E1Common";
		private static XmlDocument omsInfoFile;
		private static string mCryptKey;
		/// <summary>
		/// The key must be set before loading, because the load decrypts with it.
		/// </summary>
		static WebInfo() {
			mCryptKey = "YOUR_INFO_FILE_KEY";
			zzLoadInfo();
		}
		/// <summary>
		/// On a missing or undecryptable file the document stays null, so later lookups throw and
		/// the defaulting methods return their defaults.
		/// </summary>
		private static void zzLoadInfo() {
			string vLocalFile = LocalFile;
			if (!System.IO.File.Exists(vLocalFile)) {
				Log.Exception(new FileNotFoundException("The following file is required but not found: " + vLocalFile + ". Default values will be used wherever possible, but exceptions will be thrown for WebInfo methods that do not have default values.  An attempt to download a replacement will be made, but you will need to close and reopen the application for it to take effect.", vLocalFile));
				return;
			}
			//	File exists	
			string vrDecryptedInfo = zzGetDecryptedInfoFromFile(vLocalFile);

			//	File corrupt
			if (!vrDecryptedInfo.StartsWith(@"<E1WebInfo ", StringComparison.OrdinalIgnoreCase)) { 
				Log.Exception(new InvalidFileFormatException(vLocalFile), "Unable to decrypt the info file.");
				return;
			}
			//	File exists and is valid
			omsInfoFile = new XmlDocument();
			omsInfoFile.LoadXml(vrDecryptedInfo);
		}

		/// <summary>
		/// Any read or decrypt failure is logged and turned into an empty string rather than
		/// thrown.
		/// </summary>
		private static string zzGetDecryptedInfoFromFile(string @file) {
			try {
				string vsFile = Files.GetStringFromFile(@file);
				// Only the first ten characters are logged; a file shorter than ten characters
				// throws here and is treated as a failure.
				Log.Trace("file", @file, "encrypted", vsFile.Substring(0, 10) + "...");

				return Decrypt.RijndaelBase64(vsFile, mCryptKey);
			} catch (Exception ex) {
				Log.Exception(ex, "file", @file);
				return string.Empty;
			}
		}

		/// <summary>
		/// The file from which configuration properties will be read. 
		/// </summary>
		/// <value>The path to the file.</value>
		public static string LocalFile {
			get {
				return Path.Combine(Folders.Data.ComponentResources(Folders.Data.Scope.AllUsers), Company.InfoFile);
			}
		}

		public static string RemoteFile {
			get { return @"http://www.vendor.example/downloads/config.html"; }
		}

		/// <summary>
		/// Returns a value from an application specific section. When a key does not exist or another error occurs, the default is returned.
		/// </summary>
		/// <param name="Default">The default to return when the value does not exist or another error occurs</param>
		/// <param name="KeyNames">The names of the keys to traverse in order</param>
		/// <returns>A string value or Default</returns>
		public static string GetAppValue(string Default, params string[] KeyNames) {
			return zGetValue(Default, App.Family, KeyNames);
		}

		/// <summary>
		/// Returns a value from the common section. When a key does not exist or another error occurs, the default is returned.
		/// </summary>
		/// <param name="Default">The default to return when the value does not exist or another error occurs</param>
		/// <param name="KeyNames">The names of the keys to traverse in order</param>
		/// <returns></returns>
		public static string GetCommonValue(string Default, params string[] KeyNames) {
			return zGetValue(Default, smcCommonKey, KeyNames);
		}
		/// <summary>
		/// Returns a value from the common section. When a key does not exist or another error occurs, the default is returned.
		/// </summary>
		/// <param name="Default">The default to return when the value does not exist or another error occurs</param>
		/// <param name="KeyNames">The names of the keys to traverse in order</param>
		/// <returns></returns>
		public static int GetCommonValue(int Default, params string[] KeyNames) {
			int viRetVal;
			// The default is passed as text so that a missing key parses back to the same number;
			// unparsable text also yields the default.
			if (int.TryParse(zGetValue(Default.ToString(), smcCommonKey, KeyNames), out viRetVal))
				return viRetVal;

			return Default;
		}
		/// <summary>
		/// Returns a value from the common section. When a key does not exist or another error occurs, the default is returned.
		/// </summary>
		/// <param name="Default">The default to return when the value does not exist or another error occurs</param>
		/// <param name="KeyNames">The names of the keys to traverse in order</param>
		/// <returns></returns>
		public static bool GetCommonValue(bool Default, params string[] KeyNames) {
			bool vbRetVal;
			if (bool.TryParse(zGetValue(Default.ToString(), smcCommonKey, KeyNames), out vbRetVal))
				return vbRetVal;

			return Default;
		}

		/// <summary>
		/// Unlike the other getters this throws when the file is unloaded, the path is missing or
		/// no keys are given.
		/// </summary>
		public static string GetCommonValueRequired(params string[] KeyNames) {
			return zGetValueUnsafe(smcCommonKey, KeyNames) ?? "";
		}

		private static string zGetValue(string svDefault, string svParentKey, string[] svSubKeys) {
			try {
				return zGetValueUnsafe(svParentKey, svSubKeys) ?? svDefault;
			} catch {
				return svDefault;
			}
		}

		/// <summary>
		/// All keys but the last form the element path under the parent; the last names an
		/// attribute. For example, ("SMTP", "Port") reads attribute Port of
		/// E1WebInfo/E1Common/SMTP.
		/// </summary>
		private static string zGetValueUnsafe(string svParentKey, string[] svaSubKeys) {
			// With an empty key array this is -1, and indexing the last key throws.
			int vi = svaSubKeys.GetUpperBound(0);
			//	The next several lines represent how safety is lost for the sake of several features
			string vsXPath = @"E1WebInfo/" + svParentKey;
			for (int i = 0; i < vi; i++) {
				Str.AppendText(ref vsXPath, svaSubKeys[i], "/");
			}
			// A missing element gives a null node and throws here; a missing attribute gives null,
			// which the defaulting getters turn into their default and the required one into "".
			return ((XmlElement)omsInfoFile.SelectSingleNode(vsXPath)).GetAttributeNode(svaSubKeys[vi])?.Value;
		}
	}
}

/*
 * Lists the add-ins Excel opens on startup by reading the registry. The current Excel version
 * under HKEY_CLASSES_ROOT picks an Office options key under HKEY_CURRENT_USER. Every value in that
 * key whose name starts with OPEN is unquoted and joined with the delimiter. The result is empty
 * when the version cannot be found or parsed.
 */
using System;
using System.Linq;
using Microsoft.Win32;
using Lorrorio.Core;
using Lorrorio.Core.Utility;
using Lorrorio.Coreless;
namespace Lorrorio.Excel {
	public static class XLAddinHelper
	{
		public static string GetAddInsNames(string delimiter) {
			string registryKeyPath = GetExcelAddInsRegistryKey();			
			return string.IsNullOrEmpty(registryKeyPath) ? string.Empty : RetreiveOpenExcelEntries(registryKeyPath, delimiter);
		}

		private static string GetExcelAddInsRegistryKey() {
			string version = Lorrorio.Core.Utility.Reg.GetValue(RegistryHive.ClassesRoot, @"Excel.Application\CurVer", null, string.Empty);
			if (string.IsNullOrEmpty(version)) { return null; }
			// For example, "Excel.Application.16" leaves "16", which gives
			// Software\Microsoft\Office\16.0\Excel\Options.
			string suffix = version.Replace("Excel.Application.", "");
			int x = 0;
			// The suffix must be numeric, otherwise no key is built and GetAddInsNames returns an
			// empty string.
			if (!int.TryParse(suffix, out x)) { return null; }
			return String.Format(@"Software\Microsoft\Office\{0}.0\Excel\Options", suffix);
		}

		private static string RetreiveOpenExcelEntries(string subKeyPath, string delimiter) {
			string result = string.Empty;
			var subKeyValues = iRegistry.GetSubKeyValues(RegistryHive.CurrentUser, subKeyPath)
				.Where(keyName => keyName.StartsWith("OPEN"));
			foreach (string keyName in subKeyValues) {
				string addIn = Str.UnQuote(Reg.GetValue(RegistryHive.CurrentUser, subKeyPath, keyName, string.Empty));
				Str.AppendText(ref result, addIn, delimiter);
			}
			return result;
		}
	}
}

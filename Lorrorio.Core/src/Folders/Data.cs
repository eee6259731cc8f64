/*
 * Resolves data folder paths by casting Scope to iData.Scope and delegating to iData. Application
 * appends App.Family to the root folder. Temp creates its folder first and logs, rather than
 * throws, on failure.
 */
using Lorrorio.Coreless;

using System;
using System.IO;

namespace Lorrorio.Core.Folders {
	public static class Data {

		public static string Root(Scope scope = Scope.AllUsers) {
			return iData.Root((iData.Scope)scope);
		}
		public static string Common(Scope scope) {
			return iData.Common((iData.Scope)scope);
		}
		public static string ComponentResources(Scope scope) {
			return iData.ComponentResources((iData.Scope)scope);
		}

		public static string Temp {
			get { return zzSafeCreateDirectory(iData.Temp); }
		}
		private static string zzSafeCreateDirectory(string svFolder) {
			try {
				Directory.CreateDirectory(svFolder);
			} catch (Exception ex) {
				Log.Exception(ex, svFolder);
			}
			return svFolder;
		}

		/// <summary>
		/// Values are cast to iData.Scope by number, so they must stay aligned with it.
		/// </summary>
		public enum Scope {
			AllUsers = 0,
			Roaming = 1,
			Local = 2,
		}

		public static string Application(Scope scope) {
			return Path.Combine(Root(scope), App.Family);
		}
	}
}

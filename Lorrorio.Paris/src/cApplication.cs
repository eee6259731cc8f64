/*
 * Wraps a database connection and lazily builds collections of databases, data folders, drives and
 * modules, each created on first access and dropped by Refresh or Terminate so that the next
 * access rebuilds it. A static constructor reads the version and the system and application data
 * directories from the local-machine registry once, before any instance exists. The data-folder
 * cache is static, so every instance shares it, and constructing, refreshing or terminating any
 * instance clears it. OpenDictionary resolves bare file names against the system directory.
 */
using System;
using System.Diagnostics;

using System.IO;
using Microsoft.Win32;
using Lorrorio.Core;
using Lorrorio.Core.Utility;
using Lorrorio.Data.Connection;


namespace Lorrorio.Paris
{
	public class cApplication
	{

		#region Enum Definitions

			public enum Alignment
			{
				Left = 1,
				Right = 2,
			}

			public enum PostMethod
			{
				None = 0,
				Manual = 1,
				Automatic = 2,
			}

			[Flags]
			public enum RecordFlags
			{

				IsODBCCreateable = 1 << 0,
				HasNotesField = 1 << 1,
				IsHidden = 1 << 2,

			}

			[Flags]
			public enum ValidationResult
			{

				FormattingApplied = 1 << 0,
				BlankValue = 1 << 1,
				TooSmall = 1 << 2,
				TooLarge = 1 << 3,
				InvalidAlpha = 1 << 4,
				InvalidNumeric = 1 << 5,

			}

		#endregion

			
		#region Fields
		
			/// <summary>
			/// Static, so one count is shared by all instances; UsageCount traces every read and
			/// write of it.
			/// </summary>
			static int mUsageCount = 0;
			static cDataFolders ompDataFolders = null;
			wAdodbConnection mConnection = null;

		#endregion

			
		#region Static Properties

		public static string ApplicationDataDirectory { get; private set; } = string.Empty;

		#endregion


		static cApplication()
		{


			mUsageCount = 0;


			zzGetVersion();

			// The system directory must be read before the application data directory, because
			// zzGetAppDataDirectory falls back to SystemDirectory when its registry value is
			// empty.
			zzGetSystemDirectory();
			zzGetAppDataDirectory();

		}

		cModules ompModules = null;
		cDatabases ompDatabases = null;
		cDrives ompDrives = null;

		public cApplication(wAdodbConnection connection)
		{
			mConnection = connection;
			// On a new instance this only clears the shared data-folder cache, since the instance
			// fields are still null.
			Refresh();
		}

		
		public cDatabases Databases
		{

			get
			{

				if (ompDatabases is null)
				{
					ompDatabases = new cDatabases(mConnection);
					ompDatabases.Application = this;
				}

				return ompDatabases;

			}

		}

		
		public cDataFolders DataFolders
		{
			
			get
			{

				if (ompDataFolders is null)
					ompDataFolders = new cDataFolders(this);

				return ompDataFolders;

			}

		}
		

		public cDrives Drives
		{

			get
			{

				if (ompDrives is null)
				{
					ompDrives = new cDrives();
					// Drives are enumerated once, at creation; later calls return the same
					// snapshot until zzFree clears it.
					ompDrives.RefreshDrives();
				}

				return ompDrives;

			}

		}

		
		public cModules Modules
		{

			get
			{

				if (ompModules is null)
				{
					ompModules = new cModules();
					// Initialize reads the module list from disk, so the first access to Modules
					// does file I/O; a missing file leaves the collection empty.
					ompModules.Initialize(this);
				}

				return ompModules;

			}

		}

		public static string SystemDirectory { get; private set; }
		

		public static int UsageCount
		{

			get
			{

				Log.Trace("mUsageCount", mUsageCount);
				return mUsageCount;

			}

			set
			{

				Log.Trace("mUsageCount", value);
				mUsageCount = value;

			}
		}

		public static string VersionMajor { get; private set; }
		public static string VersionMinor { get; private set; }
		public static string VersionRevision { get; private set; }

		public static string Version
		{
			get
			{
				return (VersionMajor + "."
					+ string.Format(VersionMinor, "00") + "."
					+ string.Format(VersionRevision, "0000"));
			}
		}
		
		#region Methods

			public void Initialize(string appTitle = "")
			{

				if (! string.IsNullOrEmpty(appTitle))
				{
					// App.Initialize runs only for a non-empty title, but the database flag below
					// is set on every call.
					App.Initialize("OC2", appTitle, appTitle);
				}

				basMain.bpUseDb = true;

			}

			public ReturnCode OpenDictionary(string svDictionaryFile, ref cDictionary orDictionary, bool bvLoadDetailsOnDemand = true)
			{

				ReturnCode liRetNum = ReturnCode.Success;

				try
				{

					cDictionary loDictionary = null;
					string lsDictionary = svDictionaryFile;

					// A name with no extension gets .dct; trailing dots are trimmed first, so
					// "ledger." becomes "ledger.dct" rather than "ledger..dct".
					if (Path.GetExtension(lsDictionary) == string.Empty)
						lsDictionary = lsDictionary.TrimEnd('.') + ".dct";

					string lsDirectory = Path.GetDirectoryName(lsDictionary);
					// A bare name such as "ledger.dct" has an empty directory part, so it is
					// looked up as Dict\ledger.dct under SystemDirectory; names that include a
					// directory are used as given.
					if (lsDirectory == "." || (lsDirectory != null && lsDirectory.Length == 0))
						lsDictionary = Files.QualifyPath("Dict\\" + lsDictionary, SystemDirectory);

					if (!File.Exists(lsDictionary))
					{
						Exception ex = new FileNotFoundException("File does not exists", svDictionaryFile);
						Log.Exception(ex, "slFile", lsDictionary);
						// The throw is caught below, so callers receive the code from
						// Log.Exception rather than an exception.
						throw ex;
					}

					loDictionary = new cDictionary();
					liRetNum = loDictionary.Initialize(lsDictionary, bvLoadDetailsOnDemand);

					// The ref argument is replaced only on success; on failure the caller's
					// dictionary stays as it was.
					if (liRetNum == ReturnCode.Success)
						orDictionary = loDictionary;

					return liRetNum;

				}
				catch (Exception ex)
				{
					return Log.Exception(ex,
							"svDictionaryFile", svDictionaryFile,
							"bvLoadDetailsOnDemand", bvLoadDetailsOnDemand
						);
				}

			}


			public ReturnCode Refresh()
			{

				try
				{

					zzFree();

					return ReturnCode.Success;

				}
				catch (Exception ex)
				{
					return Log.Exception(ex);
				}

			}


			public int RunMacro(string svMacroFile, string svUser = "", string svPassword = "")
			{

				string slCommandLine = string.Empty;

				try
				{

					slCommandLine = Str.Quote(svMacroFile, "\"");

					// The password is appended only when a user is given, so a password without a
					// user is dropped.
					if (svUser.Length > 0)
					{
						slCommandLine = slCommandLine + " " + Str.Quote(svUser, "\"");

						if (svPassword.Length > 0)
						{
							slCommandLine = slCommandLine + " " + Str.Quote(svPassword, "\"");
						}
					}

					OS.Shell(Files.QualifyPath("TSOBJECT.EXE", SystemDirectory), slCommandLine);

					return 0; // Right now let's have it not return any error code.

				}
				catch (Exception ex)
				{
					// Every occurrence of the password in the logged command line is replaced with
					// *** before it is written.
					return (int)Log.Exception(ex,
						"slCommandLine", string.IsNullOrEmpty(svPassword) ? slCommandLine : slCommandLine.Replace(svPassword, "***"),
						"svMacroFile", svMacroFile,
						"svUser", svUser);
				}

			}


			public static bool SystemDirectoryExists()
			{
				
				Log.Trace("SystemDirectoryExists", "Exists(" + SystemDirectory + ")");
				return Directory.Exists(SystemDirectory);

			}

			public void Terminate()
			{
				zzFree();
			}

		#endregion

		#region Helper Methods

			static void zzGetAppDataDirectory()
			{

				Log.Trace("zzGetAppDataDirectory", "GetRegistryValue");

				ApplicationDataDirectory = Reg.GetValue(RegistryHive.LocalMachine,
						"Software\\Timberline\\General", "Application Data Directory");

				if (string.IsNullOrEmpty(ApplicationDataDirectory))
					ApplicationDataDirectory = SystemDirectory;
				else
					ApplicationDataDirectory = Files.QualifyPath("Accounting", ApplicationDataDirectory);

			}
			
			
			static void zzGetSystemDirectory()
			{

				Log.Trace("zzGetSystemDirectory", "GetRegistryValue");
			    SystemDirectory = Files.QualifyPath("Accounting", Reg.GetValue(RegistryHive.LocalMachine,
			            "Software\\Timberline\\General", "Application Data Directory"));
			}


			static void zzGetVersion()
			{

				string lslVersion = GetVersionString();
				// A version of "5.2" gives Major 5, Minor 2 and an empty Revision; missing parts
				// become empty strings rather than causing an index error.
				string[] vlVersion = (lslVersion).Split('.');

				VersionMajor = vlVersion.Length > 0 ? vlVersion[0] : string.Empty;
				VersionMinor = vlVersion.Length > 1 ? vlVersion[1] : string.Empty;
				VersionRevision = vlVersion.Length > 2 ? vlVersion[2] : string.Empty;

			}

			static string GetVersionString()
			{

				const string CVERSION_VALUE_NAME = "CDVersion";
				const string CVERSION_VALUE_DEFAULT_NUMBER = "0.0.0";


			    // "0.0.0" is passed as the default value, which zzGetVersion splits into three "0"
			    // parts.
			    return Reg.GetValue(RegistryHive.LocalMachine,
			        "Software\\Timberline\\General", CVERSION_VALUE_NAME, CVERSION_VALUE_DEFAULT_NUMBER);

			}


			
			void zzFree()
			{

				// Modules and databases have Free called before they are dropped; data folders and
				// drives are only dropped. Each is rebuilt on its next property access.
				zzFreeDataFolders();
				zzFreeModules();
				zzFreeDrives();
				zzFreeDatabases();

			}

			private void zzFreeDatabases()
			{

				if (ompDatabases != null)
				{
					ompDatabases.Free();
					ompDatabases = null;
				}

			}

			void zzFreeDataFolders()
			{

				ompDataFolders = null;

			}

			void zzFreeDrives()
			{

				ompDrives = null;

			}

			private void zzFreeModules()
			{

				if (ompModules != null)
				{
					ompModules.Free();
					ompModules = null;
				}

			}

		#endregion


	}
}

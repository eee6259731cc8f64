using Lorrorio.Core;
using Lorrorio.CoreUI;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace CommonSource
{
	// This file contains the shared initialization code.
	static class CoreHelper
	{
		#region Public or internal interface

		/// <summary>
		/// Later calls return true at once after a successful start-up; after a failure, start-up
		/// is tried again.
		/// </summary>
		internal static bool Initialize(string family, string longTitle, string shortTitle)
		{
			if (mInitialized)
			{
				return true;
			}

			// The resolver must be attached before the UI framework is touched, because those
			// libraries load from the install folder.
			InitializeAssemblyResolver();
			return InitializeEx(family, longTitle, shortTitle);
		}

		#endregion


		#region Core code

		static bool mInitialized;

		static bool mResolverIsInitialized;

		/// <summary>
		/// mInitialized stays false on failure, so the next Initialize call retries.
		/// </summary>
		static bool InitializeEx(string family, string longTitle, string shortTitle)
		{
			mInitialized = InitializeApp(family, longTitle, shortTitle);

			return mInitialized;
		}

		public static void InitializeAssemblyResolver()
		{
			if (mResolverIsInitialized)
			{
				return;
			}

			AppDomain.CurrentDomain.AssemblyResolve += AssemblyResolveHandler;
			mResolverIsInitialized = true;
		}

		static Assembly AssemblyResolveHandler(object sender, ResolveEventArgs args)
		{
			var result = (Assembly)null;

			// Satellite resource lookups are skipped so they fall back to the default culture and
			// never go through the folder search.
			if (args.Name.ToLower().EndsWith(".resources"))
			{
				return result;
			}

			result = KnownAssemblies.TryResolve(args);

			return result;
		}

		/// <summary>
		/// An override is used only if its folder exists; an empty or unreadable setting falls back
		/// to the standard folder.
		/// </summary>
		internal static string CoreFolder
		{
			get
			{
				// Support the legacy setting
				var localCoreFolderOverride = GetLocalCoreFolderOverride();
				if (Directory.Exists(localCoreFolderOverride))
				{
					return localCoreFolderOverride;
				}

				return StandardCoreFolder;
			}
		}

		static string GetLocalCoreFolderOverride()
		{
			return GetConfigValue("CoreFolder");
		}

		/// <summary>
		/// Any failure, including a missing config key that makes RegKeyConfig null, gives an empty
		/// string.
		/// </summary>
		static string GetConfigValue(string entry)
		{
			string value;
			try
			{
				value = Convert.ToString(RegKeyConfig.GetValue(entry));
			}
			catch (Exception)
			{
				value = string.Empty;
			}

			return value;
		}

		/// <summary>
		/// Returns null when the key is absent; the subkey stays open after the base key is
		/// disposed.
		/// </summary>
		static RegistryKey RegKeyConfig
		{
			get
			{
				using (var key = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry32))
				{
					var subKey = key.OpenSubKey(@"SOFTWARE\Event 1\Common\Config", false);

					return subKey;
				}
			}
		}

		/// <summary>
		/// The 32-bit Program Files folder matches the 32-bit registry view used for the override.
		/// </summary>
		static string StandardCoreFolder
		{
			get
			{
				var folder = Environment.SpecialFolder.ProgramFilesX86;
				var folderValue = Environment.GetFolderPath(folder);

				return Path.Combine(folderValue, @"Event 1", @"Common");
			}
		}

		static void Trace(params object[] info)
		{
		}

		static bool InitializeApp(string family, string longTitle, string shortTitle)
		{
			try
			{
				AppUI.Initialize(family, longTitle, shortTitle);

				return true;
			}
			catch (Exception e)
			{
				Log.Exception(e,
					"family", family,
					"longTitle", longTitle,
					"shortTitle", shortTitle
					
				);
			}

			return false;
		}


		#endregion

		// Nested classes

		class KnownAssemblies
		{
			/// <summary>
			/// Only these simple names are resolved; version, culture and key token in the request
			/// are ignored.
			/// </summary>
			static Dictionary<string, KnownAssembly> mAssembliesToLoad;

			static KnownAssemblies()
			{
				mAssembliesToLoad = new Dictionary<string, KnownAssembly>();

				Add("Lorrorio.Coreless");
				Add("Lorrorio.Core");
				Add("Lorrorio.CoreUI");
				Add("Lorrorio.Core.LogMonitor");
				Add("Lorrorio.Core.LogMonitor.UI");
				Add("Lorrorio.Core.Parser");
				Add("Lorrorio.Licensing.Core");
				Add("Lorrorio.Licensing.Ui");
				Add("CommonDesktop");
			}

			static KnownAssembly Add(string name)
			{
				var entry = new KnownAssembly(name);

				mAssembliesToLoad.Add(name, entry);

				return entry;
			}

			static KnownAssembly Get(string name)
			{
				var entryName = new AssemblyName(name).Name;

				if (!mAssembliesToLoad.ContainsKey(entryName))
				{
					return null;
				}

				return mAssembliesToLoad[entryName];
			}

			public KnownAssembly this[string key]
			{
				get
				{
					return mAssembliesToLoad[key];
				}
			}

			internal static Assembly TryResolve(ResolveEventArgs args)
			{
				var asm = Get(args.Name);
				if (asm == null)
				{
					return null;
				}
					
				return asm.TryLoad();
			}
		}

		class KnownAssembly
		{
			const string DistributionCoreFolder = @"T:\Distribution\dotNET\Common\";

			Assembly mAssembly;

			public KnownAssembly(string name)
			{
				Name = name;
				
			}

			internal string Name { get; set; }

			internal string FileName
			{
				get
				{
					return Name + ".dll";
				}
			}

			public string FullPath { get; private set; }

			public bool IsLoaded
			{
				get
				{
					return mAssembly != null;
				}
			}

			bool IsDeveloperMode
			{
				get
				{
#if DEBUG
					return true;
#else
					return false;
#endif
				}
			}

			/// <summary>
			/// A successful load is cached, but a miss is searched again on the next request.
			/// </summary>
			internal Assembly TryLoad()
			{
				if (mAssembly != null)
				{
					return mAssembly;
				}

				if (!AssemblyFileExists())
				{
					return null;
				}

				mAssembly = Assembly.LoadFile(FullPath);

				return mAssembly;
			}

			/// <summary>
			/// The search order is the core folder, then its CoreCOM subfolder, then the
			/// distribution folder; FullPath holds the last path probed.
			/// </summary>
			bool AssemblyFileExists()
			{
				if (AssemblyFileFoundIn(CoreHelper.CoreFolder))
				{
					return true;
				}

				if (AssemblyFileFoundIn(Path.Combine(CoreHelper.CoreFolder, @"CoreCOM")))
				{
					return true;
				}

				// IsDeveloperMode is true only in debug builds, where the distribution folder is
				// searched last.
				return IsDeveloperMode && AssemblyFileFoundIn(DistributionCoreFolder);
			}

			bool AssemblyFileFoundIn(string folder)
			{
				FullPath = Path.Combine(folder, FileName);

				return File.Exists(FullPath);
			}
		}
	}
}

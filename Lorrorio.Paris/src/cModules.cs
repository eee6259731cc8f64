/*
 * Loads the module list from Misc\TS.APL under the application data directory, one cModule per
 * line, and releases the modules through Free. Loading stops quietly and keeps any modules already
 * added when the system directory or the file is missing, when a line fails, or when an exception
 * is logged.
 */
using System;
using System.Diagnostics;

using System.IO;
using Microsoft.VisualBasic;
using Lorrorio.Core.Collections;
using Lorrorio.Core;
using Lorrorio.Core.Utility;


namespace Lorrorio.Paris
{
	public class cModules : SimpleCollection<cModule>
	{
		internal cModules()
		{


		}

		internal void Free()
		{

			if (this is null)
				return;

			foreach (cModule loModule in this)
				loModule.Free();

		}
		internal void Initialize(cApplication app)
		{

			try
			{

				string lslModuleConfig = null;
				wFile loModuleConfig = null;


				if (! cApplication.SystemDirectoryExists())
				{
					return;
				}

				lslModuleConfig = Files.QualifyPath("Misc\\TS.APL", cApplication.ApplicationDataDirectory);

				if (! File.Exists(lslModuleConfig))
				{
					return;
				}

				using (loModuleConfig = new wFile(lslModuleConfig))
				{
					loModuleConfig.OpenFile(OpenMode.Binary, OpenAccess.Read, OpenShare.Shared);

					while (! loModuleConfig.IsEndOfFile)
					{
						// A failing line ends the load, so the lines after it are never read.
						if (zzInitModule(app, loModuleConfig) != ReturnCode.Success)
						{
							return;
						}
					}
				}

			}
			catch (Exception ex)
			{
				Log.Exception(ex);
			}

		}
		ReturnCode zzInitModule(cApplication app, wFile file)
		{

			string lslId = string.Empty;

			try
			{

				string lslPath = "";
				string lslLine = null;
				string lslModuleCodes = string.Empty;
				int lnCount = 0;
				int lnIndex = 0;
				cModule lvModule = null;

				lslLine = file.ReadLine();
				// The first space-separated token, with double quotes grouping words, becomes the
				// module id.
				lslId = Str.ExtractStrList(lslLine, 1, " ", "\"");

				lslModuleCodes = string.Empty;
				lnCount = Str.CountStrList(lslLine, " ");

				for (lnIndex = 1; lnIndex <= lnCount; lnIndex++)
				{
					string lslCode = Str.ExtractStrList(lslLine, lnIndex, " ", "\"");
					// Keeps only tokens that change when upper-cased, that is, those with
					// lower-case letters, the id included; for the line "GL gl ap" the id is GL
					// and the codes are " gl ap", with a leading space.
					if (lslCode.ToUpper() != lslCode)
					{
						lslModuleCodes = lslModuleCodes + " " + lslCode;
					}
				}

				lvModule = new cModule();
				// The path is always empty here, so there is no version info to look up.
				lvModule.Initialize(lslId, lslModuleCodes, "", lslPath,
					string.IsNullOrEmpty(lslPath) ? null : FileVersionInfo.GetVersionInfo(lslPath));

				Add(lvModule);

				return ReturnCode.Success;

			}
			catch (Exception ex)
			{
				return Log.Exception(ex, "file",  file, "id", lslId);
			}

		}

	}
}

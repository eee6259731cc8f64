/*
 * Keeps one data folder by its trimmed path, with a company name for it and a database opened for
 * it. Initialize and the Path setter both go through InitPath. InitPath takes the company name
 * from ParisFunctions.GetCompanyName or, failing that, reads it out of a control file in the
 * folder. InitializeEx sets the path and company directly. OpenConnection needs Application to be
 * set first; it reuses the database registered in Application.Databases under this path, or else
 * creates, initializes and registers a new one.
 */
using System.IO;
using Lorrorio.Coreless;
using Lorrorio.Core;
using Lorrorio.Data;
using Lorrorio.Core.Collections;
using Lorrorio.Core.Utility;
using Lorrorio.Data.Connection;

namespace Lorrorio.Paris
{
	public class cDataFolder : IKeyedItem
	{

		/// <summary>
		/// Trimmed folder path; it serves as Key and as the key under which the database is stored
		/// in Application.Databases.
		/// </summary>
		private string mPath = string.Empty;

		#region "Constructors and destructors"

		public cDataFolder()
		{
			// Empty
		}

		~cDataFolder()
		{
			// Empty
		}

		#endregion

		public cApplication Application { get; private set; }

		public string CompanyName { get; private set; }

		public string Key
		{
			get { return Path; }
		}

		public string Path
		{
			get { return mPath; }
			// The setter goes through InitPath, so the company name is worked out again;
			// InitPath's return code is dropped here and failures are only logged.
			set { InitPath(value); }
		}

		internal void Free()
		{
			Application = null;
		}


		internal void Initialize(cApplication app, string path)
		{
			Application = app;
			InitPath(path);
		}


		internal void InitializeEx(cApplication app, string path, string company)
		{
			Application = app;
			// Unlike Initialize, this does not call InitPath, so no control file is read and the
			// company name is taken as given.
			mPath = iDirectory.Trim(path);
			CompanyName = company;
		}


		public ReturnCode OpenConnection(out cDatabase database)
		{
			var message = string.Empty;
			return OpenConnection(out database, null, out message);
		}


		public ReturnCode OpenConnection(out cDatabase database, wAdodbConnection connection)
		{
			var message = string.Empty;
			return OpenConnection(out database, connection, out message);
		}


		public ReturnCode OpenConnection(out cDatabase database, wAdodbConnection connection, out string message)
		{
			string dbName;

			try
			{
				// With no connection, dbName is mPath itself, so the folder check below always
				// passes.
				dbName = connection == null ? mPath : iDirectory.Trim(connection.ExtractDBNameFromConnection());
				// Prevent wierd stuff...
				if(Str.IsNotEqual(Files.GetShortPath(dbName), Files.GetShortPath(mPath)))
				{
					message = "Connection object for " + Str.Quote(dbName) + " passed for data folder " + Str.Quote(mPath)
					          + ".";
					database = null;
					// Returns before Application.Databases is touched, so nothing is cached for a
					// mismatched connection.
					return (ReturnCode)(-1);
				}

				message = null;

				// If a database is already registered for this path it is returned as is, and any
				// connection passed in goes unused.
				if(Application.Databases.Exists(mPath, out database))
				{
					return ReturnCode.Ok;
				}

				database = new cDatabase(connection);

				var rc = database.InitializeDb(Application, dbName);
				
				if(rc == ReturnCode.Ok)
				{
					Application.Databases.Add(mPath, database);
				}
				else
				{
					// A database that fails to initialize is freed and never registered, so a
					// later call tries again from scratch.
					database.Free();
					database = null;
					message = "orDatabase.Initialize failed.";
				}

				return rc;
			}
			catch(System.Exception caught)
			{
				database = null;
				message = caught.Message;
				// On an exception the caller gets a null database and the exception's message, and
				// the return code comes from Log.Exception.
				return Log.Exception(caught, new object[] {"mPath", mPath});
			}
		}

		private ReturnCode InitPath(string path)
		{
			var controlFileFullName = string.Empty;

			try
			{
				mPath = iDirectory.Trim(path);

				CompanyName = ParisFunctions.GetCompanyName(path);

				// Once GetCompanyName gives a non-empty name, no control file is opened.
				if(!string.IsNullOrEmpty(CompanyName))
				{
					// multi-company database; no point in proceeding
					return ReturnCode.Ok;
				}
				
				// Determine company name
				controlFileFullName = Files.QualifyPath("PVDATA\\TS_CTL\\CTL_H1.MKD", path);
				
				int fileOffset;
				if(File.Exists(controlFileFullName))
				{
					// Current control file name
					fileOffset = 0x1009;
				}
				else
				{
					// Pre-milenium control file name
					controlFileFullName = Files.QualifyPath("TS.CTL", path);
					// If neither control file exists, CompanyName keeps whatever GetCompanyName
					// returned and the result is still Ok.
					if(!File.Exists(controlFileFullName))


						return ReturnCode.Ok;
					fileOffset = 0x11;
				}

				// Reads the whole file, then takes 33 bytes from zero-based index fileOffset - 1;
				// for TS.CTL that is 0x11 - 1 = 16.
				using(var controlFile = new wFile(controlFileFullName))
				{
					controlFile.OpenFile();
					// -1 so we read AT the offset.
					CompanyName = controlFile.ByteArrayToAscii(controlFile.ReadAllBytes(), fileOffset - 1, 33);
				}


				return ReturnCode.Ok;
			}
			catch(System.Exception caught)
			{
				// By the time of a failure, mPath and possibly CompanyName are already updated, so
				// the object keeps the new path.
				return Log.Exception(caught, new object[] {"path", path, "controlFileFullName", controlFileFullName});
			}
		}

	}

}

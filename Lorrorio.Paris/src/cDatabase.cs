using System;
using System.Collections.Generic;
using Lorrorio.Core;
using Lorrorio.Core.Utility;
using Lorrorio.Core.Collections;
using Lorrorio.Coreless;
using Lorrorio.Data.Connection;


namespace Lorrorio.Paris
{
	/// <summary>
	/// <para>Represents the description file (TS.CTL) for an XenaPlus database. 
	/// Each XenaPlus product layer contains its own description file.</para>
	/// </summary>
	/// 
	public class cDatabase : IKeyedItem
	{
		#region Offsets
		/// <summary>Field location byte length.</summary>
		private const int mcFileLoc		= 264;
		/// <summary>File type byte length.</summary>
		private const int mcFileType	= 6;
		/// <summary>Interface byte length.</summary>
		private const int mcInterface	= 14;
		/// <summary>Custom description byte length.</summary>
		private const int mcCustomDesc	= 40;
		/// <summary>Custom list substitute byte length.</summary>
		private const int lmcCustList	= 8;
		#endregion Offsets

		#region Properties

		public string Key { get { return this.Path; } }

		#endregion Properties

		#region Variable Declarations

		// Private static variables
		private wAdodbConnection mConnection;

		// Private variables
		private int mCountFileLocs		= 0;
		private int mCountFileTypes		= 0;
		private int mCountInterfaces	= 0;
		private int mCountCustDescs		= 0;
		private int mCountCustLists		= 0;
		private int mFileHeader			= 0;

		private cPostings mPostings;

		// Rudimentary object - no longer in use.
		private cApplication omApplication = null;
		#endregion Variable Declarations

		#region CTOR / DTOR
		/// <summary>Constructor for the cDatabase object.</summary>
		public cDatabase() {}

		public cDatabase(wAdodbConnection connection)
		{
			mConnection = connection;
		}

		~cDatabase()
		{
		}
		#endregion CTOR / DTOR

		#region Properties : Public (Non-iDescribable)

		/// <summary>Unselects the current database and clears the cEnvironment object's instantiation of 
		/// each database variable.  Removes the database from the cDatabases collection.</summary>
		public void CloseDatabase()
		{
			// Removes by Path, which is also Key; Parent must still be set.
			this.Parent.Remove(this.Path);
		}

		#region Acquired Values

		/// <summary>Informational values acquired from the database.</summary>
		public cCompanyInformation CompanyInformation { get; private set; }

		/// <summary>
		/// <para>The collection of custom field descriptions and mask definitions for the database.</para> 
		/// <para>Custom field descriptions provide a mechanism for adding up to 200 descriptions beyond 
		/// the base 255 allowed by the Timberline system.</para>
		/// <para>Custom field masking is done via the CustomDescription property.</para>
		/// </summary>
		public cCustomDescriptions CustomDescriptions { get; private set; }

		/// <summary>The collection of file types, filename prefixes and directory paths 
		/// available to the application.</summary>
		public cFileLocations FileLocations { get; private set; }

		/// <summary>Holds information regarding the environment from which this XenaPlus object was instantiated.</summary>
		internal cDatabases Parent { get; set; }

		/// <summary>Holds the full path to the database folder.</summary>
		public string Path { get; internal set; }

		#endregion Values
		#endregion Properties : Public (Non-iDescribable)

		#region Properties : Public iDescribable

		#region Acquired Values

		/// <summary>Values acquired from the POSTINGS.CTL environment file.</summary>
		public cPostings Postings
		{
			get
			{
				// Built on first access with the connection, so both initialization paths share
				// this getter.
				if(mPostings == null) this.mPostings = new cPostings(mConnection);
				return this.mPostings;
			}
		}

		#endregion Acquired Values
		#endregion Properties : Public

		#region Methods : Private (cDatabase Object)

		// DNF - rare conditional - a little more flexible than original/DNF
		private void AddCustomList(cCustomDescription ovCustomField, wFile file, int lvFileLoc, int ivSize)
		{
			int		count = 0;
			string	slValue	= string.Empty;

			try
			{
				bool	blDefaultSet = false;

				// Reads up to ivSize - 1 characters as a comma-separated list. The first entry
				// becomes DefaultValue and later entries are added in order. An empty entry
				// between commas is added, but an empty trailing entry is not.
				while(!file.IsEndOfFile && count < ivSize - 1)
				{
					char curr = file.ReadChar(lvFileLoc + count - 1);

					if(curr == ',')
					{
						if(blDefaultSet)
							ovCustomField.ValueList.Add(slValue);
						else
						{
							ovCustomField.ValueList.DefaultValue = slValue;
							blDefaultSet = true;
						}
						slValue = string.Empty;
					}
					else
					{
						slValue += (curr).ToString();
					}

					count++;
				}	
	
				// Add the last one.
				if(!string.IsNullOrEmpty(slValue)) ovCustomField.ValueList.Add(slValue);
			}
			catch(Exception ex)
			{
				// Errors are logged and swallowed, so a partly read list stays attached to the
				// field.
				Log.Exception(ex, 
					"lvFileLoc" , lvFileLoc,
					"ivSize"	, ivSize,
					"count"		, count,
					"slValue"	, slValue);
			}
		}

		private int zzFilePos_CustList()
		{
			return this.zzFilePos_CustomDesc() + (this.mCountCustDescs * mcCustomDesc);
		}

		private int zzFilePos_CustListData()
		{
			return this.zzFilePos_CustList() + (this.mCountCustLists * lmcCustList);
		}

		private int zzFilePos_CustomDesc()
		{
			return this.zzFilePos_Interfaces() + (this.mCountInterfaces * mcInterface);
		}

		private int zzFilePos_FileLoc()
		{
			return this.mFileHeader;
		}

		private int zzFilePos_Interfaces()
		{
			// TS.CTL holds the 516-byte header, then file locations (264 bytes each), file types
			// (6), interfaces (14), custom descriptions (40), custom list index records (8), and
			// then the list data. With 2 file locations and 3 file types, interfaces start at 516
			// + 528 + 18 = 1062.
			return this.mFileHeader + (this.mCountFileLocs * mcFileLoc) + (this.mCountFileTypes * mcFileType);
		}
		#endregion Methods : Private (cDatabase Object)

		#region Methods : IDisposable Support

		/// <summary>
		/// Afterwards Parent is null, so CloseDatabase can no longer be used. CustomDescriptions
		/// and FileLocations are freed but stay referenced.
		/// </summary>
		internal void Free()
		{
			if(this.CustomDescriptions != null) this.CustomDescriptions.Free();
			if(this.FileLocations != null) this.FileLocations.Free();
			if(this.mPostings != null)
			{
				this.mPostings.Free();
				this.mPostings = null;
			}
			CompanyInformation = null;
			Parent = null;
		}
		#endregion Methods : IDisposable Support

		#region Methods : Internal (cDatabase Object)
		/// <summary>
		/// <para>Force a database object to open the database files and acquire their settings 
		/// into the database objects as the proper object types.</para>
		/// </summary>
		/// <param name="ovApp">The application (environment) with which to associate the database.</param>
		/// <param name="folderPath">The folder of the database that will be opened and referenced by this object.</param>
		internal ReturnCode Initialize(cApplication ovApp, string folderPath)
		{
			try
			{
				omApplication = ovApp;

				// This must be set before any zzFilePos_ call below, since every position is
				// computed from it.
				this.mFileHeader = 516;

				// Path doubles as Key and as the removal key in CloseDatabase, so it is trimmed
				// once here.
				this.Path = iDirectory.Trim(folderPath);
				using(wFile file = new wFile(Files.QualifyPath("ts.ctl", this.Path)))
				{
					byte[] fileContent = file.ReadAllBytes();
					// The header holds five counts at byte offsets 6, 8, 10, 12 and 14.
					// mcInterface is 14, so the custom list count comes from offset 14.
					mCountFileLocs		= file.ReadInteger(fileContent,  6);
					mCountFileTypes		= file.ReadInteger(fileContent,  8);
					mCountInterfaces	= file.ReadInteger(fileContent, 10);
					mCountCustDescs		= file.ReadInteger(fileContent, 12);
					mCountCustLists		= file.ReadInteger(fileContent, mcInterface);

					// Load the various objects and pass them the database handle
					CompanyInformation	= new cCompanyInformation(mConnection);
					// Each part returns early on a nonzero code and leaves later collections null.
					// CustomDescriptions must be loaded before GetCustomLists, which attaches
					// lists to existing descriptions by key.
					ReturnCode returnCode = CompanyInformation.Initialize(file, fileContent);
					if(returnCode != 0) return returnCode;

					FileLocations		= new cFileLocations(mConnection);
					returnCode			= FileLocations.Initialize(ovApp, this, file, fileContent, zzFilePos_FileLoc(), mCountFileLocs);
					if(returnCode != 0) return returnCode;

					returnCode			= Postings.Initialize(file, fileContent, zzFilePos_Interfaces(), mCountInterfaces, ovApp);
					if(returnCode != 0) return returnCode;

					CustomDescriptions	= new cCustomDescriptions(mConnection);
					returnCode			= CustomDescriptions.Initialize(ovApp, this, file, fileContent, zzFilePos_CustomDesc(), mCountCustDescs);
					if(returnCode != 0) return returnCode;

					return GetCustomLists(file, fileContent);
				}
			}
			catch(Exception ex)
			{
				return Log.Exception(ex, "Path", Path);
			}
		}

		internal ReturnCode InitializeDb(cApplication ovApp, string svPath)
		{
			try
			{
				// Path is set before any step that can fail, so the key exists even when
				// initialization stops early.
				Path = svPath;
				// The individual item (sub)objects will handle their own errors and log their own messages.
				CompanyInformation	= new cCompanyInformation(mConnection);
				ReturnCode	returnCode = CompanyInformation.InitializeDb();
				if(returnCode != 0) return returnCode;

				FileLocations = new cFileLocations(mConnection);
				returnCode = FileLocations.InitializeDb(ovApp, this);
				if(returnCode != 0) return returnCode;

				returnCode = Postings.InitializeDb(ovApp);
				if(returnCode != 0) return returnCode;

				CustomDescriptions = new cCustomDescriptions(mConnection);
				// No custom value lists are loaded on this path.
				return CustomDescriptions.InitializeDb(ovApp, this);
			}
			catch(Exception ex)
			{
				return Log.Exception(ex);
			}
		}

		private ReturnCode GetCustomLists(wFile file, byte[] fileContent)
		{
			int		dataLength;
			int		dataLoc = zzFilePos_CustListData();
			int		recordLoc = 0;
			string	fieldKey = string.Empty;
			int		recordIndex;

			for (recordIndex = 1; recordIndex <= this.mCountCustLists; recordIndex ++)
			{
				try
				{
					// Index records are 8 bytes each, with the field number at the start and the
					// data length 2 bytes later. The key "%" plus that number must match a custom
					// description key.
					recordLoc = (zzFilePos_CustList() + ((recordIndex - 1) * 8)) - 1;
					fieldKey = "%" + file.ReadInteger(fileContent, recordLoc);
					dataLength = file.ReadInteger(fileContent, recordLoc + 2);
					cCustomDescription record;
					if(this.CustomDescriptions.Exists(fieldKey, out record)) this.AddCustomList(record, file, dataLoc, dataLength);
					// dataLoc advances even when no description matches, so later lists stay
					// aligned with their data.
					dataLoc = dataLoc + dataLength;
				}
				catch(Exception ex)
				{
					// The first failing record stops the remaining lists from loading.
					return Log.Exception(ex,
						"dataLoc"		, dataLoc,
						"index"			, recordIndex,
						"recordLoc"		, recordLoc,
						"slFieldKey"	, fieldKey
						);
				}
			}
			return 0;
		}
		#endregion Methods : Internal
	}
}

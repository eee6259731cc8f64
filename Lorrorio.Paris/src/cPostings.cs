using System;
using System.Data;
using Lorrorio.Core;
using Lorrorio.Core.Data;
using Lorrorio.Core.Utility;
using Lorrorio.Data.Connection;

namespace Lorrorio.Paris
{
	/// <summary>The interfaces between product layers of a database: for each module whether it
	/// posts to the others, how (manually or automatically) and whether it creates entries.</summary>
	public class cPostings
	{
		/// <summary>Interface record byte length.</summary>
		private const int mcInterface = 14;

		private wAdodbConnection mConnection;
		private cInterfaces ompInterfaces = null;

		internal cPostings(wAdodbConnection connection)
		{
			mConnection = connection;
		}

		public cInterfaces Interfaces
		{ get { if(ompInterfaces == null) ompInterfaces = new cInterfaces(); return ompInterfaces; } }

		/// <summary>Reads count 14-byte interface records from offset: module id +0 (8 bytes), posting
		/// method +8, active +10 and create entries +12 (16-bit integers).</summary>
		internal ReturnCode Initialize(wFile file, byte[] fileContent, int offset, int count, cApplication app)
		{
			int recordLoc = 0;
			try
			{
				for(int index = 0; index < count; index++)
				{
					recordLoc = offset + (index * mcInterface);
					var loInterface = new cInterface();
					loInterface.Initialize(file.ByteArrayToAscii(fileContent, recordLoc, 8).Trim(),
						(cApplication.PostMethod)file.ReadInteger(fileContent, recordLoc + 8),
						Cast.ToBool(file.ReadInteger(fileContent, recordLoc + 10)),
						Cast.ToBool(file.ReadInteger(fileContent, recordLoc + 12)));
					Interfaces.Add(loInterface.ModuleId, loInterface);
				}
				return ReturnCode.Success;
			}
			catch(Exception ex)
			{
				return Log.Exception(ex, "offset", offset, "count", count, "recordLoc", recordLoc);
			}
		}

		/// <summary>Reads the interfaces from TS_CTL_RECORD_2: APPID, POSTMTH, INTACT, CRTENT.</summary>
		internal ReturnCode InitializeDb(cApplication app)
		{
			string slSQL = "SELECT * FROM TS_CTL_RECORD_2";
			try
			{
				DataTable dt = mConnection.GetDT(slSQL);
				if(DT.NoRecordsExist(dt)) return ReturnCode.Success;
				foreach(DataRow row in dt.Rows)
				{
					var loInterface = new cInterface();
					loInterface.Initialize(Convert.ToString(row["APPID"]).Trim(), (cApplication.PostMethod)Cast.ToInt(row["POSTMTH"]),
						Cast.ToBool(row["INTACT"]), Cast.ToBool(row["CRTENT"]));
					Interfaces.Add(loInterface.ModuleId, loInterface);
				}
				return ReturnCode.Success;
			}
			catch(Exception ex)
			{
				return Log.Exception(ex, "slSQL", slSQL);
			}
		}

		internal void Free()
		{
			if(ompInterfaces != null) ompInterfaces.Free();
			ompInterfaces = null;
		}
	}
}

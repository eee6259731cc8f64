using System;
using Lorrorio.Core;
using Lorrorio.Core.Data;
using Lorrorio.Core.Utility;
using Lorrorio.Data.Connection;

namespace Lorrorio.Paris
{
	/// <summary>This object provides Setup System-derived information about the company.</summary>
	public class cCompanyInformation
	{
		#region CTOR / DTOR
		private wAdodbConnection mConnection;

		internal cCompanyInformation(wAdodbConnection connection)
		{
			// The connection is used only by InitializeDb; Initialize reads from the bytes passed
			// to it.
			mConnection = connection;
		}

		~cCompanyInformation()
		{
		}
		#endregion CTOR / DTOR

		#region Properties
		/// <summary>
		/// The file path casts a stored integer straight to this type, so 1, 2 and 3 map to
		/// accrual, cash and both.
		/// </summary>
		public enum epAccountingMethod { amAccrual	= 1, amCash = 2, amBoth = 3 }

		#region Acquired from 16-bit TS.ctl
		/// <summary>The name of the company as defined in System Setup (Setup Main System Information).</summary>
		public string CompanyName { get; private set; }

		/// <summary>The first part of the street address as defined in System Setup (Setup Main System Information).</summary>
		public string Address1 { get; private set; }

		/// <summary>The second part of the street address as defined in System Setup (Setup Main System Information).</summary>
		public string Address2 { get; private set; }

		/// <summary>The city as defined in System Setup (Setup Main System Information).</summary>
		public string City { get; private set; }

		/// <summary>The state as defined in System Setup (Setup Main System Information).</summary>
		public string State { get; private set; }

		/// <summary>The ZIP code as defined in System Setup (Setup Main System Information).</summary>
		public string ZipCode { get; private set; }

		/// <summary>The phone number as defined in System Setup (Setup Main System Information).</summary>
		public string Telephone { get; private set; }

		/// <summary>The method (cash or accrual) as defined in System Setup (Setup Main System Information).</summary>
		public epAccountingMethod AccountingMethod { get; private set; }

		/// <summary>This property returns True if the installation maintains batches across the 
		/// AP, JC, GL, EQ and PM product layers.</summary>
		public bool BatchesUsed { get; private set; }
		#endregion Acquired from 16-bit TS.ctl

		private string smpFax		= "";
		private string smpEmail		= "";
		private string smpWebAddress = "";

		#region Batch Controls
		// Properties
		/// <summary>This property returns True if the installation maintains batch controls for the Accounts Payable product layer.</summary>
		public bool BatchControlAP { get; private set; }

		/// <summary>This property returns True if the installation maintains batch controls for the Equipment Accounting product layer.</summary>
		public bool BatchControlEQ { get; private set; }

		/// <summary>This property returns True if the installation maintains batch controls for the General Ledger product layer.</summary>
		public bool BatchControlGL { get; private set; }

		/// <summary>This property returns True if the installation maintains batch controls for the Job Costing product layer.</summary>
		public bool BatchControlJC { get; private set; }

		/// <summary>This property returns True if the installation maintains batch controls for the Payroll product layer.</summary>
		public bool BatchControlPM { get; private set; }
		#endregion Batch Controls

		#endregion Properties

		#region Methods : Internal
		private enum epDataFolderType { eFolderTypeEnterprise = 0, eFolderTypeWorkstation = 1, eFolderTypeEmbedded = 2 }

		/// <summary>
		/// Reads fixed-width ASCII fields from the TS.CTL bytes. Each field starts one byte after
		/// the previous one ends: 16 + 33 = 49, so Address1 starts at 50; 50 + 33 = 83, so Address2
		/// starts at 84; and so on up to Telephone at 150.
		/// </summary>
		internal ReturnCode Initialize(wFile file, byte[] fileContent)
		{
			try
			{
				// Define the object's variables
				CompanyName		= file.ByteArrayToAscii(fileContent, 16, 33);
				Address1		= file.ByteArrayToAscii(fileContent, 50, 33);
				Address2		= file.ByteArrayToAscii(fileContent, 84, 33);
				City			= file.ByteArrayToAscii(fileContent, 118, 15);
				State			= file.ByteArrayToAscii(fileContent, 134, 4);
				ZipCode			= file.ByteArrayToAscii(fileContent, 139, 10);
				Telephone		= file.ByteArrayToAscii(fileContent, 150, 15);
				AccountingMethod= (epAccountingMethod)file.ReadInteger(fileContent, 166);
				BatchesUsed		= file.ReadInteger(fileContent, 168).ToBool();
				return 0;
			}
			catch (Exception ex)
			{
				// A failure is logged and its code returned. Fields read before the failure keep
				// their values.
				return Log.Exception(ex);
			}
		}

		internal ReturnCode InitializeDb()
		{
			string slSQL = "";
			try
			{
				slSQL = "SELECT * FROM TS_CTL_HEADER_1";
				System.Data.DataTable dt = mConnection.GetDT(slSQL);
				// The row is used only when the table returns exactly one row. No rows or several
				// rows leave every property unset and still return 0.
				if(!dt.NoRecordsExist() && dt.Rows.Count<=1 && dt.Rows[0]!=null)
				{
					System.Data.DataRow dr = dt.Rows[0];
					CompanyName	= Convert.ToString(dr["CMPNAME"]);
					Address1	= Convert.ToString(dr["ADDR1"]);
					Address2	= Convert.ToString(dr["ADDR2"]);
					City		= Convert.ToString(dr["CMPCITY"]);
					State		= Convert.ToString(dr["CMPSTAT"]);
					ZipCode		= Convert.ToString(dr["CMPZIP"]);
					Telephone	= Convert.ToString(dr["CMPPHN"]);
					BatchesUsed	= dr["BTCHTOT"].ToBool();
					// ToLower makes the match case-insensitive. Any value other than accrual, cash
					// or both leaves AccountingMethod at 0, which is none of the enum's members.
					string slAccountingMethod = (Convert.ToString(dr["ACTMTHD"]))?.ToLower();
					Log.Trace("accountingMethod", slAccountingMethod);
					// An empty accounting method returns at once, so DFTYPE, fax, email and web
					// address are not read.
					if(!string.IsNullOrEmpty(slAccountingMethod))
					{
						switch(slAccountingMethod)
						{
							case "accrual": AccountingMethod = epAccountingMethod.amAccrual; break;
							case "cash"	: AccountingMethod = epAccountingMethod.amCash	; break;
							case "both"	: AccountingMethod = epAccountingMethod.amBoth	; break;
						}
					}
					else return 0;// Shouldn't happen
					// DataFolderType = EmbeddedType (Enterprise, Workstation, Embedded) - column DFTYPE
					string slDataFolderType = (Convert.ToString(dr["DFTYPE"]))?.ToLower();
					Log.Trace("dataFolderType", slDataFolderType);
					// DFTYPE is only checked for being non-empty and is not stored. An empty value
					// skips the fax, email and web address.
					if(string.IsNullOrEmpty(slDataFolderType)) return 0;
					smpFax		= Convert.ToString(dr["CMPFAX"]);
					smpEmail	= Convert.ToString(dr["CMPEML"]);
					smpWebAddress= Convert.ToString(dr["CMPWA"]);
				}else return 0;// Often the case if not in a product layer database
			}
			catch (Exception ex)
			{
				// Only exceptions produce a nonzero code; every early exit above reports success.
				return Log.Exception(ex, "slSQL", slSQL);
			}
			return 0;
		}
		#endregion Methods : Internal

	}
}

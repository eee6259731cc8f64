/*
 * File names of the add-ins that ExcelAddInCollection looks for, compared case-insensitively
 * against each entry's file-name key, plus the DLL file names of the legacy Excel clients.
 */
namespace Lorrorio.AddInHelper.Excel {
	/// <summary>
	/// Lorrorio AddIns installed on client machines
	/// </summary>
	public static class Event1AddIns {

		public const string OfficeConnectorQueryWrite = "OfficeConnector.xla";
		public const string OfficeConnectorImport = "OfficeConnectorImport.xla";
		public const string LibertyReports = "LR.xla";
		public const string ExcelQueryTableFix = "Excel 2016 QueryTable Fix.xlam";
	}

	public static class Event1LegacyExcelClients {

		public const string OfficeConnectorQueryWrite = "E1OC.dll";
		public const string OfficeConnectorImport = "E1OCI.dll";
		public const string LibertyReports = "E1LR.dll";
	}
}

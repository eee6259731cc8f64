/*
 * Two sets of file-name constants: the Excel add-in workbook names, which ExcelAddInEntry.Caption
 * upper-cases and compares with an entry's Key, and the DLL names of the older Excel clients for
 * the same products.
 */
namespace Lorrorio.AddInHelper.Excel
{
    public static class Event1AddIns
    {
        public const string OfficeConnectorQueryWrite = "OfficeConnector.xla";
        public const string OfficeConnectorImport = "OfficeConnectorImport.xla";
        public const string LibertyReports = "LR.xla";
        public const string ExcelQueryTableFix = "Excel 2016 QueryTable Fix.xlam";
    }

    public static class Event1LegacyExcelClients
    {
        public const string OfficeConnectorQueryWrite = "E1OC.dll";
        public const string OfficeConnectorImport = "E1OCI.dll";
        public const string LibertyReports = "E1LR.dll";
    }
}

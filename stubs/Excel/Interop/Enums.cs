// Stand-in for Excel's interop assembly: the enumeration values the callers use.
namespace Microsoft.Office.Interop.Excel
{
    /// <summary>
    /// Each enum here declares only some of Excel's members, with Excel's own values.
    /// </summary>
    public enum XlCalculation
    {
        xlCalculationAutomatic = -4105
    }

    public enum XlCalculationState
    {
        xlDone = 0
    }

    public enum XlReferenceStyle
    {
        xlA1 = 1
    }

    public enum XlFileFormat
    {
        xlOpenXMLWorkbook = 51,
        xlOpenXMLWorkbookMacroEnabled = 52,
        xlExcel8 = 56
    }

    public enum XlSheetVisibility
    {
        xlSheetVeryHidden = 2,
        xlSheetVisible = -1
    }

    public enum XlParameterType
    {
        xlConstant = 1,
        xlRange = 2
    }

    public enum XlAutoFilterOperator
    {
        xlAnd = 1,
        xlOr = 2
    }
}

using System;


namespace Lorrorio.Excel
{
    using Excel = Microsoft.Office.Interop.Excel;

    /// <summary>
    /// A set of helper methods with no correspondence in the Office Object API.
    /// </summary>
    public static class XLParameter
    {
        public static object GetValue(Excel.Parameter p)
        {
            // Constant parameters hold their own value; others read the cells they refer to.
            if (p.Type == Excel.XlParameterType.xlConstant)
            {
                // Fetch the parameter's value.
                return p.Value;
            }
            else
                // Fetch the range of cells referenced by the parameter.
                return p.SourceRange.Value2;  // Use Value2 over Value.
        }
    }
}

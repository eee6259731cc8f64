/*
 * Answers questions about Excel's current state: whether the selection is a cell range, which
 * object invoked a macro, what text describes an argument, and which workbooks are open. The
 * selection checks and caller lookup go through workbook.Application, while the workbook list
 * attaches to the running Excel instance and releases that reference when done. Most methods log
 * failures and return a fallback such as false, "unknown" or an empty string instead of throwing.
 */
using Lorrorio.Core;
using Lorrorio.Core.Utility;
using Lorrorio.CoreUI;
using System;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows.Forms;


namespace Lorrorio.Excel
{
    using Excel = Microsoft.Office.Interop.Excel;

    public class XLHelper
    {
        #region (excel-related helpers)

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static bool CurrentSelectionIsRange(Excel.Workbook workbook)
        {
            Excel.Range selection;
            return CurrentSelectionIsRange(workbook, out selection);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static bool CurrentSelectionIsRange(Excel.Workbook workbook, out Excel.Range selection)
        {
            // Cleared first so every false result, including one caused by an exception, leaves
            // the out value null.
            selection = null;
            try
            {
                object selectedObject = workbook.Application.Selection;

                if (null == selectedObject)
                    return false;

                // Selection can be a non-range object, such as a chart or shape, which counts as
                // no range here.
                if (!(selectedObject is Excel.Range))
                    return false;

                selection = (Excel.Range)selectedObject;
                return true;
            }
            catch (Exception ex)
            {
                Log.Exception(ex);
                return false;
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static bool EnsureSelectionIsRange(Excel.Workbook workbook, string promptMessage, out Excel.Range selection)
        {
            if (CurrentSelectionIsRange(workbook, out selection))
                return true;

            // The prompt is shown only when the check fails, and selection is then null.
            Messaging.AuditMessage(promptMessage);
            return false;
        }

        public static NativeWindow GetOwner(Excel.Workbook workbook)
        {
            // NativeWindow implements IWin32Window, so the result can be passed wherever a dialog
            // owner is expected, parenting the dialog to Excel's main window.
            var owner = new NativeWindow();
            IntPtr hwnd = new IntPtr(workbook.Application.Hwnd);
            owner.AssignHandle(hwnd);
            return owner;
        }

        public static string GetCaller(Excel.Workbook workbook)
        {
            Excel.Application app = workbook.Application;
            Excel.Range range = null;
            try
            {
                // The range found by the lookup is discarded; any exception escaping it becomes
                // "unknown".
                return GetCallerByType(app, out range);
            }
            catch (Exception ex)
            {
                Log.Exception(ex);
                return "unknown";
            }
        }

        private static string GetCallerByType(Excel.Application app, out Excel.Range range)
        {
            try
            {
                // The cast on the dynamically bound Caller throws RuntimeBinderException when the
                // caller is not a range, which routes to the string branch below.
                range = (Excel.Range)app.Caller;

                // For cell A1 on a sheet named Data this yields "[Data]!$A$1".
                return $"[{range.Worksheet.Name}]!{range.get_Address(Missing.Value, Missing.Value, Excel.XlReferenceStyle.xlA1)}";
            }
            catch (Microsoft.CSharp.RuntimeBinder.RuntimeBinderException)
            {
                range = null;
                try
                {
                    // Any failure in this branch, including a Caller that is not a string, yields
                    // "unknown".
                    string caller = (string)app.Caller;

                    if (-2146826265 == Cast.ToInt(caller))
                        return "Toolbar";
                    else
                        return caller;
                }
                catch
                {
                    return "unknown";
                }
            }
        }

        /// <summary>
        /// Returns the address if a range, else returns arg.ToString().
        /// </summary>
        public static string ArgumentAddressOrValue(object arg)
        {
            try
            {
                if (null == arg) 
                    return "null";  // different from empty string for disabled ParamArray placeholders

                // A non-range argument fails this cast with InvalidCastException, which is ignored
                // so the value falls through to ToString; for example 42 gives "42" and a range at
                // B2 gives "$B$2".
                Excel.Range r = (Excel.Range)arg;
                return r.get_Address(Missing.Value, Missing.Value, Excel.XlReferenceStyle.xlA1);
            }
            catch (InvalidCastException) { }
            catch (Exception ex)
            {
                Log.Exception(ex, arg);
            }

            return arg.ToString();
        }
        #endregion

        public static string GetOpenWorkbooksPathList(string delimiter)
        {
            string workbooks = string.Empty;
            Excel.Application app = null;

            try
            {
                // Attaches to whichever Excel instance is running; when none is found the empty
                // string is returned.
                app = Excel.Application.GetActiveObject() as Excel.Application;
                if (null == app)
                    return workbooks;

                // https://stackoverflow.com/questions/40327737/why-does-foreach-loop-throws-an-excel-runtime-exception-when-iterating-through-a
                // objects returned from Collections must be released with Marshal.FinalReleaseComObject().
                // While simple in theory, actually implementing the intended behavior is problematic.
                // More importantly, this isn't needed.
                // https://docs.microsoft.com/en-us/visualstudio/debugger/how-to-enable-diagnostic-logging-for-managed-com-wrappers?view=vs-2019
                foreach (Excel.Workbook wb in app.Workbooks)
                {
                    // Each path is followed by the delimiter and the trailing one is trimmed after
                    // the loop; with ";" two workbooks give "C:\a.xlsx;C:\b.xlsx".
                    workbooks += $"{wb.FullName}{delimiter}";
                }
                workbooks = Str.TrimEnd(workbooks, delimiter);
            }
            catch (Exception ex)
            {
                // Failures are logged and the text gathered before them is returned.
                Log.Exception(ex);
            }
            finally
            {
                // Releases the reference obtained from GetActiveObject, whether or not the loop
                // completed.
                if (app != null && Marshal.IsComObject(app))
                    Marshal.ReleaseComObject(app);
            }

            return workbooks;
        }
    }
}

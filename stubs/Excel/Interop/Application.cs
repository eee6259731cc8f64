// Stand-in for Excel's interop assembly: the Excel application, written from the callers in Lorrorio.Excel,
// Lorrorio.Excel.Clients.Automation and Lorrorio.OfficeConnector.Import.Wizard. It holds its workbooks in memory; it has no window and does no calculation.
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace Microsoft.Office.Interop.Excel
{
    /// <summary>
    /// The ProgId lets mono's CreateObject (OS.CreateComObject) make it, as COM makes Excel.
    /// </summary>
    [ProgId("Excel.Application")]
    public class Application
    {
        static Application sRunning;

        /// <summary>
        /// Starting the stand-in enters it in its running object table when no other instance is
        /// there yet, as a started Excel does; the code attaches to it through GetActiveObject.
        /// </summary>
        public Application()
        {
            Workbooks = new Workbooks(this);
            if (sRunning == null)
                sRunning = this;
        }

        /// <summary>
        /// Stands for Marshal.GetActiveObject("Excel.Application"), which mono lacks: the running
        /// instance, or the COM error "operation unavailable" when none runs.
        /// </summary>
        public static Application GetActiveObject()
        {
            if (sRunning == null)
                throw new COMException("Operation unavailable (Exception from HRESULT: 0x800401E3 (MK_E_UNAVAILABLE))", unchecked((int)0x800401E3));
            return sRunning;
        }

        /// <summary>Ends the instance: its workbooks close and it leaves the running object table.</summary>
        public void Quit()
        {
            Workbooks.Clear();
            if (sRunning == this)
                sRunning = null;
        }

        public Workbooks Workbooks { get; }
        public Workbook ActiveWorkbook { get; internal set; }
        public dynamic Selection => ActiveWorkbook?.ActiveWorksheet.Selection;
        public Range ActiveCell => ActiveWorkbook?.ActiveWorksheet.Selection.Cells[1, 1];

        public bool Visible { get; set; }
        public bool UserControl { get; set; }
        /// <summary>The stand-in has no main window, so its handle is 0.</summary>
        public int Hwnd => 0;
        public dynamic StatusBar { get; set; } = false;
        public XlCalculation Calculation { get; set; } = XlCalculation.xlCalculationAutomatic;
        /// <summary>Nothing is ever left to calculate.</summary>
        public XlCalculationState CalculationState => XlCalculationState.xlDone;
        /// <summary>What started the running macro: a Range when a cell formula called it.</summary>
        public dynamic Caller { get; set; }

        public string Version => "16.0";
        /// <summary>The stand-in has no builds of its own.</summary>
        public int Build => 0;
        public string Path => System.IO.Path.GetDirectoryName(typeof(Application).Assembly.Location);

        /// <summary>
        /// The macros of the open workbooks and add-ins by name. The stand-in runs no VBA: a host
        /// enters each macro here as a delegate taking Run's arguments.
        /// </summary>
        public IDictionary<string, Func<object[], object>> Macros { get; } = new Dictionary<string, Func<object[], object>>(StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// The macros that each add-in file (by file name) brings: opening the add-in enters them in
        /// Macros. The stand-in runs no VBA, so a host enters them here.
        /// </summary>
        public static IDictionary<string, IDictionary<string, Func<object[], object>>> AddInMacros { get; } = new Dictionary<string, IDictionary<string, Func<object[], object>>>(StringComparer.OrdinalIgnoreCase);

        public object Run(object Macro, params object[] Args)
        {
            if (!Macros.TryGetValue(Convert.ToString(Macro), out var macro))
                throw Xl.Error("Cannot run the macro '" + Macro + "'. The macro may not be available in this workbook or all macros may be disabled.");
            return macro(Args);
        }

        /// <summary>A reference on the active sheet, a sheet-qualified one, or a defined name.</summary>
        public IndexedProperty<Range> Range => new IndexedProperty<Range>(a => get_Range(a[0], a[1]));

        public Range get_Range(object Cell1, [Optional] object Cell2)
        {
            Workbook workbook = ActiveWorkbook ?? throw Xl.Error("There is no active workbook.");
            return A1.Range(workbook, workbook.ActiveWorksheet, Cell1, Cell2);
        }

        /// <summary>The cells two ranges share, or null; ranges on different sheets are an error.</summary>
        public Range Intersect(Range Arg1, Range Arg2)
        {
            if (Arg1.Worksheet != Arg2.Worksheet)
                throw Xl.Error("Intersect method of Application class failed");
            int top = Math.Max(Arg1.Row, Arg2.Row), left = Math.Max(Arg1.Column, Arg2.Column);
            int bottom = Math.Min(Arg1.LastRow, Arg2.LastRow), right = Math.Min(Arg1.LastColumn, Arg2.LastColumn);
            return top > bottom || left > right ? null : new Range(Arg1.Worksheet, top, left, bottom, right);
        }

        /// <summary>
        /// Answers InputBox without the dialog: given the prompt and the default text, it returns
        /// what the user would type, or null for Cancel.
        /// </summary>
        public Func<string, string, string> AnswerInputBox { get; set; }

        /// <summary>
        /// Asks for text in a small dialog. With Type 8 the answer is a cell reference and comes
        /// back as a Range; a reference that does not resolve is refused and asked again. Cancel
        /// returns false.
        /// </summary>
        public dynamic InputBox(string Prompt, [Optional] object Title, [Optional] object Default, [Optional] object Left, [Optional] object Top,
            [Optional] object HelpFile, [Optional] object HelpContextID, [Optional] object Type)
        {
            string title = Xl.IsMissing(Title) ? "Input" : Convert.ToString(Title);
            string text = Xl.IsMissing(Default) ? string.Empty : Convert.ToString(Default);
            bool wantsRange = !Xl.IsMissing(Type) && (Convert.ToInt32(Type) & 8) != 0;
            while (true)
            {
                text = AnswerInputBox != null ? AnswerInputBox(Prompt, text) : InputBoxForm.Ask(title, Prompt, text);
                if (text == null)
                    return false;
                if (!wantsRange)
                    return text;
                try
                {
                    return get_Range(text);
                }
                catch (COMException) when (AnswerInputBox == null)
                {
                    MessageBox.Show("The reference that you typed is not valid.", title);
                }
            }
        }
    }
}

using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;
using Lorrorio.OC.Import.Wizard;
using Microsoft.VisualBasic;
using Excel = Microsoft.Office.Interop.Excel;

namespace WizardExample
{
    /// <summary>
    /// Host example for the Import Formula Wizard: does the Excel add-in's part. It opens a workbook
    /// on the Excel stand-in (an invoice with its TSImport function in F2, names for two cells), makes
    /// the wizard by its ProgId as the add-in does, answers its events and prints what ShowWizard
    /// hands back for the active cell F3. WizardExample [formatsFolder [licensedFormats]]; the
    /// licensed formats are the add-in's licence bits, by default AP Invoice and GL Entry (0x21).
    /// </summary>
    public static class Program
    {
        [STAThread]
        static int Main(string[] args)
        {
            string formats = args.Length > 0 ? args[0] : Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "..", "examples", "wizard", "formats");
            int licensed = args.Length > 1 ? Convert.ToInt32(args[1], 16) : 0x21;
            Excel.Workbook workbook = AddIn.InvoiceWorkbook();
            var wizard = (ImportFormulaWizard)Interaction.CreateObject("OCIWizard.ImportFormulaWizard");
            new AddIn(workbook).Answer(wizard);

            string[] names = AddIn.Names(workbook);
            string target = workbook.Application.ActiveCell.get_Address();
            string fileFormat = null, parent = null, rowType = null, rowKey = null;
            string[,] values = null;
            bool entryGrid = false;
            int rc = wizard.ShowWizard(workbook, formats, licensed, ref names, ref target, ref fileFormat, ref parent, ref rowType, ref rowKey, ref values, ref entryGrid);
            if (rc != 0)
            {
                Console.WriteLine("Cancelled (" + rc + "): nothing handed back.");
                return rc;
            }
            Console.WriteLine("Target cell: {0}\nFile format: {1}\nParent: {2}\nRow type: {3}\nRow key: {4}\nEntry grid: {5}\nColumns (name, value, is reference, caption):",
                target, fileFormat, parent, rowType, rowKey, entryGrid);
            for (int row = 0; row < values.GetLength(0); row++)
                Console.WriteLine("  {0} | {1} | {2} | {3}", values[row, 0], values[row, 1], values[row, 2], values[row, 3]);
            return 0;
        }
    }

    /// <summary>The add-in's answers to the wizard's events, on one workbook of the running Excel.</summary>
    public class AddIn
    {
        static readonly Regex sImportFunction = new Regex(@"^=TSImport\(""[^""]*"",[^,]*,""([^""]*)""", RegexOptions.IgnoreCase);
        readonly Excel.Workbook mWorkbook;

        public AddIn(Excel.Workbook workbook) { mWorkbook = workbook; }

        /// <summary>Sheet Invoices: an invoice in row 2 with its import function in F2, a distribution line in row 3, F3 active.</summary>
        public static Excel.Workbook InvoiceWorkbook()
        {
            Excel.Workbook workbook = new Excel.Application().Workbooks.Add();
            Excel.Worksheet sheet = workbook.ActiveSheet;
            sheet.Name = "Invoices";
            sheet.Range["A1:E3"].Value2 = new object[,] { { "Vendor", "Invoice", "Date", "Account", "Amount" }, { "ACME", "INV-1001", 45292.0, null, null }, { null, null, null, "6100", 250.0 } };
            sheet.Range["F2"].Value2 = "=TSImport(\"APInvoice\",\"\",\"Invoice\",TSKeyStr($A2,$B2),\"Vendor\",$A2,\"Invoice\",$B2)";
            workbook.Names.Add("InvoiceDate", sheet.Range["C2"]);
            workbook.Names.Add("VendorCode", sheet.Range["A2"]);
            sheet.Range["F3"].Activate();
            return workbook;
        }

        public static string[] Names(Excel.Workbook workbook)
        {
            var names = new System.Collections.Generic.List<string>();
            foreach (Excel.Name name in workbook.Names)
                names.Add(name.Name);
            return names.ToArray();
        }

        public void Answer(ImportFormulaWizard wizard)
        {
            wizard.DecodeFileDef += DecodeFileDef;
            wizard.GetFileFormat += GetFileFormat;
            wizard.CheckCell += CheckCell;
            wizard.AddressesIntersect += AddressesIntersect;
        }

        /// <summary>The definitions of examples/wizard/formats are plain XML.</summary>
        void DecodeFileDef(ref string xml, string file) { xml = File.ReadAllText(file); }

        /// <summary>The record type of the TSImport function in the cell (its third argument), else why not.</summary>
        void GetFileFormat(string address, ref string fileFormat, ref string message)
        {
            try
            {
                Match match = sImportFunction.Match(Convert.ToString(mWorkbook.Application.get_Range(address).Formula));
                if (match.Success)
                    fileFormat = match.Groups[1].Value;
                else
                    message = address + " does not contain a TSImport function.";
            }
            catch (COMException)
            {
                message = address + " is not a cell reference.";
            }
        }

        /// <summary>What the cell holds ("" when empty); 1004, Excel's error, for an address that is not a cell.</summary>
        void CheckCell(string address, ref string whatIsThere, ref int returnCode)
        {
            try
            {
                Excel.Range cell = mWorkbook.Application.get_Range(address);
                string formula = Convert.ToString(cell.Formula);
                whatIsThere = sImportFunction.IsMatch(formula) ? "import function" : formula.StartsWith("=") ? "formula" : formula.Length > 0 ? "value" : "";
            }
            catch (COMException)
            {
                returnCode = 1004;
            }
        }

        void AddressesIntersect(string address1, string address2, ref bool intersect)
        {
            try
            {
                Excel.Application excel = mWorkbook.Application;
                intersect = excel.Intersect(excel.get_Range(address1), excel.get_Range(address2)) != null;
            }
            catch (COMException)
            {
                intersect = false;
            }
        }
    }
}

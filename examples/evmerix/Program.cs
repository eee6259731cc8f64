using System;
using System.Collections.Generic;
using System.Linq;
using EvmeRix;
using Microsoft.VisualBasic;
using Excel = Microsoft.Office.Interop.Excel;

namespace EvmeRixExample
{
    /// <summary>
    /// Host example for EvmeRix: does what the accounting host's menu does for an Office Connector
    /// report entry, creating OCReport by its ProgId and calling each member. Args: the templates to
    /// check, then the data folder, user and password to open the last one with.
    /// </summary>
    static class Program
    {
        [STAThread]
        static int Main(string[] args)
        {
            // The macro Office Connector's add-in brings to Excel (the Excel stand-in runs no VBA).
            Excel.Application.AddInMacros["OfficeConnector.xla"] = new Dictionary<string, Func<object[], object>> {
                { "OCPresetConnection", a => { Console.WriteLine("OCPresetConnection: template {0}, data folder {1}, user {2}", a[0], a[1], a[2]); return null; } } };

            var report = (IOCReport)Interaction.CreateObject("EvmeRix.OCReport");
            Console.WriteLine("Office Connector installed: " + report.IsOCInstalled());
            Console.WriteLine("Reports folder: " + report.ReportsFolder());
            for (int i = 0; i < args.Length - 3; i++)
                Console.WriteLine("Valid report " + args[i] + ": " + report.IsValid(args[i]));

            string template = args[args.Length - 4];
            int result = report.NewWorkbook(template, args[args.Length - 3], args[args.Length - 2], args[args.Length - 1]);
            Console.WriteLine("NewWorkbook returned " + result);
            var excel = Excel.Application.GetActiveObject();
            Console.WriteLine("Excel visible: {0}, workbooks: {1}", excel.Visible, string.Join(", ", excel.Workbooks.Cast<Excel.Workbook>().Select(w => w.Name)));
            return result;
        }
    }
}

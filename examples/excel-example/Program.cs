using System;
using System.Data;
using System.Data.Odbc;
using System.IO;
using Lorrorio.Excel;
using Lorrorio.Excel.Model;
using Lorrorio.Excel.Wrappers.AutoFilters;
using Excel = Microsoft.Office.Interop.Excel;

namespace ExcelExample
{
    /// <summary>
    /// Host example for Lorrorio.Excel: does Excel's and the add-in's part on the Excel stand-in.
    /// It starts Excel with a workbook holding a query of sales (a SQLite database through ODBC)
    /// whose region parameter is the cell Summary!B1, named "Region", and a fill-down column beside
    /// the results; lists and refreshes the query, stores and restores the sheet's auto filter,
    /// keeps a custom workbook property, prints the Excel part of the environment report, then
    /// lets the user pick cells as the import wizard does. ExcelExample [address …] answers the
    /// cell pickers with the addresses given instead of asking in the dialog.
    /// </summary>
    static class Program
    {
        class WorkbookProperties : CustomWorkbookProperties { }

        [STAThread]
        static void Main(string[] args)
        {
            string database = Path.Combine(Path.GetTempPath(), "excel-example.db");
            File.Delete(database);
            using (var connection = new OdbcConnection("Driver=SQLite3;Database=" + database))
            {
                connection.Open();
                new OdbcCommand("CREATE TABLE sales(region TEXT, month TEXT, amount REAL)", connection).ExecuteNonQuery();
                new OdbcCommand("INSERT INTO sales VALUES ('East','2024-01',10), ('West','2024-01',20), ('East','2024-02',30), ('West','2024-02',40)", connection).ExecuteNonQuery();
            }

            var excel = new Excel.Application { Visible = true, UserControl = true };
            Excel.Workbook workbook = excel.Workbooks.Add();
            Excel.Worksheet sales = workbook.ActiveSheet;
            sales.Name = "Sales";
            Excel.Worksheet summary = workbook.Worksheets.Add(After: sales);
            summary.Name = "Summary";
            summary.Range["A1:B1"].Value2 = new object[,] { { "Region", "East" } };
            workbook.Names.Add("Region", summary.Range["B1"]);
            Excel.QueryTable query = sales.QueryTables.Add("ODBC;Driver=SQLite3;Database=" + database, sales.Range["A1"],
                "SELECT region, month, amount FROM sales WHERE region = ? ORDER BY month");
            query.Parameters.Add("Region").SetParam(Excel.XlParameterType.xlRange, summary.Range["B1"]);
            sales.Activate();

            XLQueryTable.Refresh(query);
            Print("Query tables", new QueryTablesDataTable(workbook));
            Console.WriteLine("Results for " + XLParameter.GetValue(query.Parameters[1]) + ": " + Rows(query));
            summary.Range["B1"].Value2 = "West";
            XLQueryTable.Refresh(query);
            Console.WriteLine("Results for " + XLParameter.GetValue(query.Parameters[1]) + ": " + Rows(query));
            sales.Range["D2:D3"].Value2 = "=C2*1.1";

            query.ResultRange.AutoFilter(2, "2024-02");
            var filters = new wAutoFilters();
            filters.Store(workbook);
            Console.WriteLine("Auto filter stored: sheet filtered now " + sales.AutoFilterMode);
            filters.Restore();
            Console.WriteLine("Auto filter restored on " + sales.AutoFilter.Range.get_Address() + ", month " + sales.AutoFilter.Filters[2].Criteria1);

            var properties = new WorkbookProperties();
            properties.Set(workbook, "OC2", -1);
            Console.WriteLine("Custom property OC2 = " + properties.Get(workbook, "OC2"));

            foreach (var item in ExcelEnvironmentReport.GetExcelInfo(activeWorkbook: workbook))
                Console.WriteLine(item.Key + ": " + item.Value);

            int answer = 0;
            if (args.Length > 0)
                excel.AnswerInputBox = (prompt, text) => answer < args.Length ? args[answer++] : null;
            Console.WriteLine("Pick cells: a cell of another sheet comes back sheet-qualified, one in the fill-down column D");
            Console.WriteLine("beside the results with a relative row, one under a name as the name. Cancel ends.");
            while (true)
            {
                var pick = new PromptForCellAddressEventArgs { Workbook = workbook, Title = "Select Cell Reference", Prompt = "Select the cell you want to use:" };
                if (cXLRangeSelector.SelectSingleCell(pick) != Lorrorio.Core.ReturnCode.Success)
                    break;
                Console.WriteLine("Picked: " + pick.Address);
            }
        }

        static string Rows(Excel.QueryTable query)
        {
            object[,] values = query.ResultRange.Value2;
            string rows = "";
            for (int row = 2; row <= values.GetLength(0); row++)
                rows += (rows.Length > 0 ? "; " : "") + values[row, 2] + " " + values[row, 3];
            return rows;
        }

        static void Print(string title, DataTable table)
        {
            Console.WriteLine(title + ":");
            foreach (DataRow row in table.Rows)
                Console.WriteLine("  " + string.Join(" | ", row.ItemArray));
        }
    }
}

/*
 * Exercises the Excel helpers, query-table wrappers, range selector, autofilter store and restore,
 * environment report and automation clients against the Excel interop types. SalesWorkbook builds
 * the shared workbook: a fresh SQLite file filled over ODBC, then a Sales sheet whose query takes
 * its region from a named cell on Summary. The registry test rebuilds the current user's Excel
 * 16.0 key, resets the add-in collection's static flag by reflection, and deletes both keys in
 * finally. Tests that read the running application first quit any active instance, so only the
 * workbooks they add are seen.
 */
extern alias ExcelClients;
using System;
using System.Collections.Generic;
using System.Data.Odbc;
using System.IO;
using System.Linq;
using System.Reflection;
using ExcelClients::Lorrorio.AddInHelper.Excel;
using ExcelClients::Lorrorio.Excel.Clients.Automation;
using Lorrorio.Core;
using Lorrorio.Excel;
using Lorrorio.Excel.Model;
using Lorrorio.Excel.Wrappers.AutoFilters;
using Microsoft.Win32;
using Xunit;

namespace Lorrorio.Tests
{
    using Excel = Microsoft.Office.Interop.Excel;

    /// <summary>Lorrorio.Excel and the Excel clients, on the in-memory Excel stand-in (stubs/Excel).</summary>
    public class ExcelTests
    {
        // Report.xlt, Report.xltx and Plain.xlt: templates that LibreOffice wrote from a sheet whose
        // custom property OC2 is -1 (Plain: 0), beside a text property "Author Note".
        static readonly string Data = Path.Combine(Path.GetDirectoryName(typeof(ExcelTests).Assembly.Location), "..", "tests", "data", "Excel");

        /// <summary>
        /// A workbook as the add-in leaves it: on "Sales" a query of the sales of the region typed
        /// in Summary!B1 (named "Region"), and beside its results a fill-down formula column D.
        /// </summary>
        static Excel.Workbook SalesWorkbook(out Excel.QueryTable queryTable)
        {
            // A new GUID in the name gives each call its own database file, so fixtures never
            // share rows.
            string database = Path.Combine(Path.GetTempPath(), "excel-tests-" + Guid.NewGuid().ToString("N") + ".db");
            using (var connection = new OdbcConnection("Driver=SQLite3;Database=" + database))
            {
                connection.Open();
                new OdbcCommand("CREATE TABLE sales(region TEXT, month TEXT, amount REAL)", connection).ExecuteNonQuery();
                // East has two months (10, 30) and West one (20), so the East query returns two
                // rows and the West query one.
                new OdbcCommand("INSERT INTO sales VALUES ('East','2024-01',10), ('West','2024-01',20), ('East','2024-02',30)", connection).ExecuteNonQuery();
            }
            Excel.Workbook workbook = new Excel.Application().Workbooks.Add();
            Excel.Worksheet sales = workbook.ActiveSheet;
            sales.Name = "Sales";
            // Summary goes after Sales, which stays first and is activated again at the end.
            Excel.Worksheet summary = workbook.Worksheets.Add(After: sales);
            summary.Name = "Summary";
            summary.Range["B1"].Value2 = "East";
            // This name covers exactly B1, which is why a pick of Summary!$B$1 comes back as
            // "Region".
            workbook.Names.Add("Region", summary.Range["B1"]);
            // The ? is filled from the parameter bound on the next line; the "ODBC;" prefix marks
            // the connection string as ODBC.
            queryTable = sales.QueryTables.Add("ODBC;Driver=SQLite3;Database=" + database, sales.Range["A1"], "SELECT region, month, amount FROM sales WHERE region = ? ORDER BY month");
            queryTable.Parameters.Add("Region").SetParam(Excel.XlParameterType.xlRange, summary.Range["B1"]);
            // With East in B1 the results are a header and two rows in A1:C3, so the result range
            // has 3 rows.
            XLQueryTable.Refresh(queryTable);
            // The formula column sits beside the two data rows, the column the selector treats as
            // fill-down.
            sales.Range["D2:D3"].Value2 = "=C2*2";
            // With Sales active, a pick on Sales comes back without a sheet name, while picks on
            // Summary keep theirs.
            sales.Activate();
            return workbook;
        }

        [Fact]
        public void SelectSingleCell_GivesTheSheetQualifiedCell_ARelativeRowForFillDown_OrTheCoveringName()
        {
            var workbook = SalesWorkbook(out _);
            // One answer per input box, in call order; null plays the user pressing Cancel.
            var answers = new Queue<string>(new[] { "Summary!B2:C3", "D3", "Summary!$B$1", null });
            // Each prompt takes the next queued answer, so the four pick() calls must run in this
            // order.
            workbook.Application.AnswerInputBox = (prompt, text) => answers.Dequeue();
            Func<PromptForCellAddressEventArgs> pick = () =>
            {
                // "$A$1" is the starting address, which a cancelled pick leaves unchanged.
                var e = new PromptForCellAddressEventArgs("$A$1") { Workbook = workbook, Title = "Select Cell Reference", Prompt = "Cell:" };
                cXLRangeSelector.SelectSingleCell(e);
                return e;
            };

            // A block is reduced to its top-left cell and, being on the inactive Summary sheet,
            // keeps the sheet name.
            Assert.Equal("Summary!$B$2", pick().Address);
            // D3 is in the fill-down column beside the query results, so the row stays relative:
            // "$D3".
            Assert.Equal("$D3", pick().Address);
            // A cell covered by a workbook name is returned as that name.
            Assert.Equal("Region", pick().Address);
            var cancelled = pick();
            Assert.Equal(ReturnCode.UserCanceled, cancelled.ReturnCode);
            Assert.Equal("$A$1", cancelled.Address);
        }

        /// <summary>
        /// An empty subclass, used only to get an instance on which to call Set, Get, Exists and
        /// Delete.
        /// </summary>
        class WorkbookProperties : CustomWorkbookProperties { }

        [Fact]
        public void WorkbookHelpers_CreateAHiddenSheet_ReadTheUsedRange_AndKeepCustomProperties()
        {
            Excel.Workbook workbook = new Excel.Application().Workbooks.Add();
            Excel.Worksheet sheet = workbook.ActiveSheet;
            // The data starts at B2, so the used range is B2:C4 and the indices below count from
            // B2, not A1.
            sheet.Range["B2:C4"].Value2 = new object[,] { { "Region", "Amount" }, { "East", 10 }, { "West", 20 } };

            Assert.False(Excel_New.WorksheetExists(workbook, "Cache"));
            Excel.Worksheet cache = Excel_New.CreateHiddenWorksheet(workbook, "Cache");
            // The lookup ignores case: "cache" finds the sheet created as "Cache".
            Assert.True(Excel_New.WorksheetExists(workbook, "cache"));
            Assert.Equal(Excel.XlSheetVisibility.xlSheetVeryHidden, cache.Visible);
            // Creating the hidden sheet leaves the previously active sheet active.
            Assert.Same(sheet, (object)workbook.ActiveSheet);

            object values = null;
            int rows = 0;
            Assert.Equal(ReturnCode.OK, Excel_New.LoadWorksheetDataIntoArray(sheet, ref values, ref rows));
            Assert.Equal(3, rows);
            // The array is 1-based over the used range: [3, 1] is B4, "West".
            Assert.Equal("West", ((object[,])values)[3, 1]);
            // The value comes back as text, so the number 20 reads as "20".
            Assert.Equal("20", Excel_New.GetRangeValue(sheet.UsedRange, 3, 2));

            var properties = new WorkbookProperties();
            Assert.Equal(ReturnCode.Success, properties.Set(workbook, "OC2", -1));
            // Names ignore case, so "oc2" overwrites the value set as "OC2"; Get then returns "5"
            // as a string.
            Assert.Equal(ReturnCode.Success, properties.Set(workbook, "oc2", 5));
            Assert.Equal("5", properties.Get(workbook, "OC2", out bool exists));
            // The && skips Delete when Get found nothing, so the assertion needs both the property
            // to exist and Delete to report true.
            Assert.True(exists && properties.Delete(workbook, "OC2"));
            Assert.False(properties.Exists(workbook, "OC2"));
        }

        [Fact]
        public void QueryTables_AreListed_AndRefreshWithTheirParameterCell()
        {
            var workbook = SalesWorkbook(out Excel.QueryTable queryTable);
            // One row per query table, holding its sheet and its name.
            Assert.Equal(new object[] { "Sales", "ExternalData_1" }, new QueryTablesDataTable(workbook).Rows.Cast<System.Data.DataRow>().Single().ItemArray);
            // The count includes the header row: 1 + 2 East rows = 3.
            Assert.Equal(3, XLRange.RowCount(queryTable));

            workbook.Worksheets["Summary"].Range["B1"].Value2 = "West";
            // The refresh reads B1 again, so the query now selects West.
            XLQueryTable.Refresh(queryTable);
            Assert.Equal("West", XLParameter.GetValue(queryTable.Parameters[1]));
            // Header plus one West row gives 2.
            Assert.Equal(2, XLRange.RowCount(queryTable));
            Assert.Equal(20.0, (double)queryTable.ResultRange.Cells[2, 3].Value2);
            Excel.Worksheet sales = queryTable.Parent;
            // The result range shrank, and the row it left behind is cleared.
            Assert.Null(sales.Range["A3"].Value2);

            object found = null;
            string kind = "";
            // Looks up which object covers Sales!B2 and returns it, with its kind, through the ref
            // arguments.
            Assert.Equal(ReturnCode.Success, XLWorkbook.FindIntersectingObject(workbook, "Sales!B2", ref found, ref kind));
            Assert.Same(queryTable, found);
        }

        [Fact]
        public void AutoFilters_AreSwitchedOffOnStore_AndComeBackOnRestore()
        {
            Excel.Workbook workbook = new Excel.Application().Workbooks.Add();
            Excel.Worksheet sheet = workbook.ActiveSheet;
            sheet.Range["A1:C5"].AutoFilter(1, "East");
            // Columns 1 and 3 get criteria; column 2 gets none.
            sheet.Range["A1:C5"].AutoFilter(3, ">10", Excel.XlAutoFilterOperator.xlOr, "<2");

            var filters = new wAutoFilters();
            Assert.Equal(ReturnCode.Success, filters.Store(workbook));
            // Store records the filters, then switches the sheet's AutoFilterMode off.
            Assert.False(sheet.AutoFilterMode);
            // Restore takes no workbook and works from what this instance stored, so it must
            // follow Store on the same object.
            Assert.Equal(ReturnCode.Success, filters.Restore());

            Assert.Equal("$A$1:$C$5", sheet.AutoFilter.Range.get_Address());
            Excel.Filters restored = sheet.AutoFilter.Filters;
            // The criterion comes back with a leading "=", though "East" was set.
            Assert.Equal("=East", restored[1].Criteria1);
            // Column 2 had no criterion, so it is restored switched off.
            Assert.False(restored[2].On);
            Assert.Equal(new object[] { ">10", "<2", Excel.XlAutoFilterOperator.xlOr },
                new object[] { restored[3].Criteria1, restored[3].Criteria2, restored[3].Operator });
        }

        [Fact]
        public void EnvironmentReport_ExcelSection_DescribesTheRunningExcelAndItsWorkbooks()
        {
            // The report around it stops at WMI under mono (Core), so its Excel section is made alone.
            try { Excel.Application.GetActiveObject().Quit(); } catch (System.Runtime.InteropServices.COMException) { }
            var excel = new Excel.Application();
            excel.Workbooks.Add();
            // Two workbooks, the second passed as active: Book1 and Book2.
            var info = ExcelEnvironmentReport.GetExcelInfo(activeWorkbook: excel.Workbooks.Add());

            Assert.Equal("16.0 (Excel 2016)", info["Excel Version"].Value);
            // Open workbook names are joined with "<br/>".
            Assert.Equal("Book1<br/>Book2", info["Open WorkBooks"].Value);
            Assert.Equal("Book2", info["Active WorkBook"].Value);
        }

        /// <summary>
        /// A minimal client: "OC2" is the custom property that marks its templates, and the preset
        /// macro name is the one registered at 229.
        /// </summary>
        class OCClient : AutomationClient
        {
            protected override string AppFamily => "OC2";
            protected override string ClientCWP => "OC2";
            protected override string PresetConnectionMethod => "OCPresetConnection";
            protected override string ProgID => "E1OfficeConnector.e1SmallObject";
        }

        const string ExcelKey = @"Software\Microsoft\Office\16.0\Excel";

        static Dictionary<string, object> Values(string key)
        {
            // A missing key gives an empty dictionary, so cleared keys compare equal to an empty
            // one.
            using (var values = Registry.CurrentUser.OpenSubKey(ExcelKey + @"\" + key))
                return values == null ? new Dictionary<string, object>() : values.GetValueNames().ToDictionary(n => n, n => values.GetValue(n));
        }

        [Fact]
        public void AddInHelper_SetsTheSuiteAddInsToLoad_AndUninstallRemovesThem()
        {
            // Starts from nothing; false stops the call throwing when the key is absent.
            Registry.CurrentUser.DeleteSubKeyTree(ExcelKey, false);
            try
            {
                // CurVer names Excel.Application.16, matching the 16.0 key these values sit under.
                using (var curVer = Registry.ClassesRoot.CreateSubKey(@"Excel.Application\CurVer")) curVer.SetValue("", "Excel.Application.16");
                using (var options = Registry.CurrentUser.CreateSubKey(ExcelKey + @"\Options"))
                {
                    options.SetValue("OPEN", "\"C:\\Legacy\\OfficeConnector.xla\"");
                    // OPEN already loads a suite add-in and OPEN1 a third-party one.
                    options.SetValue("OPEN1", "\"C:\\Tools\\Solver.xlam\"");
                }
                using (var manager = Registry.CurrentUser.CreateSubKey(ExcelKey + @"\Add-in Manager"))
                {
                    manager.SetValue(@"C:\Legacy\OfficeConnectorImport.xla", "");
                    // Add-in Manager lists add-ins that are known but not loaded.
                    manager.SetValue(@"C:\Legacy\LR.xla", "");
                }
                // Preparing runs once a process; other tests may have made a client already.
                typeof(ExcelAddInCollection).GetField("bmAddInsPrepared", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, false);

                // Building a client prepares the add-ins: the import add-in moves from Add-in
                // Manager into OPEN1, the third-party one shifts to OPEN2, and LR.xla stays in the
                // manager.
                new OCClient();
                Assert.Equal(new Dictionary<string, object> {
                    { "OPEN", "\"C:\\Legacy\\OfficeConnector.xla\"" }, { "OPEN1", "\"C:\\Legacy\\OfficeConnectorImport.xla\"" }, { "OPEN2", "\"C:\\Tools\\Solver.xlam\"" } },
                    Values("Options"));
                Assert.Equal(new[] { @"C:\Legacy\LR.xla" }, Values("Add-in Manager").Keys);

                // Uninstalling LibertyReports removes LR.xla from Add-in Manager.
                ExcelAddInCollection.Uninstall(new[] { Event1AddIns.LibertyReports });
                Assert.Empty(Values("Add-in Manager"));
                // Removing both suite entries renumbers what is left, so the third-party add-in
                // moves back to OPEN.
                ExcelAddInCollection.Uninstall(new[] { Event1AddIns.OfficeConnectorQueryWrite, Event1AddIns.OfficeConnectorImport });
                Assert.Equal(new Dictionary<string, object> { { "OPEN", "\"C:\\Tools\\Solver.xlam\"" } }, Values("Options"));
            }
            finally
            {
                Registry.CurrentUser.DeleteSubKeyTree(ExcelKey, false);
                Registry.ClassesRoot.DeleteSubKeyTree("Excel.Application", false);
            }
        }

        [Fact]
        public void AutomationClient_KnowsItsTemplatesByTheirCustomProperty_AndStartsAWorkbookFromOne()
        {
            var client = new OCClient();
            Assert.True(client.IsValid(Path.Combine(Data, "Report.xlt")));
            Assert.True(client.IsValid(Path.Combine(Data, "Report.xltx")));
            // The templates are told apart by OC2: -1 in both Report files and 0 in Plain.
            Assert.False(client.IsValid(Path.Combine(Data, "Plain.xlt")));

            try { Excel.Application.GetActiveObject().Quit(); } catch (System.Runtime.InteropServices.COMException) { }
            var excel = new Excel.Application();
            object[] preset = null;
            // The macro records its arguments, so the test can see what NewWorkbook hands over.
            excel.Macros["OCPresetConnection"] = args => preset = args;
            string template = Path.Combine(Data, "Report.xltx");
            // NewWorkbook returns the code as an int and first runs the preset macro with the
            // template, data path, user and password.
            Assert.Equal((int)ReturnCode.Success, client.NewWorkbook(template, "/data/Sample", "jo", "secret"));
            Assert.Equal(new object[] { template, "/data/Sample", "jo", "secret" }, preset);
            // A workbook started from a template takes the template's name plus a number: Report1.
            Assert.Equal("Report1", excel.ActiveWorkbook.Name);
        }
    }
}

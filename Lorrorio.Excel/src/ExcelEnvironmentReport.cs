/*
 * Builds the Excel section of an environment report: folder, version, build, MS Query location,
 * open workbooks, active workbook and add-ins. The constructors differ only in which Excel object
 * they hand to GetExcelInfo. GetExcelInfo takes the application from the workbook when one is
 * given, otherwise uses the application passed in, and starts a new one only when it has neither.
 * If anything fails partway, the rows already gathered are kept, a note that the information is
 * unavailable is added, and the application object is still released.
 */
using System;
using Lorrorio.Core;
using Lorrorio.Core.Collections;
using Lorrorio.Core.Reporting;
using Lorrorio.Core.Utility;

namespace Lorrorio.Excel {
    using Excel = Microsoft.Office.Interop.Excel;

    public class ExcelEnvironmentReport : EnvironmentReport {
        public ExcelEnvironmentReport() : base() {
            AddExcelInfoSection();
        }
        public ExcelEnvironmentReport(Excel.Application excelApp) : base() {
            AddExcelInfoSection(excelApp);
        }
        public ExcelEnvironmentReport(Excel.Workbook activeWorkbook) : base() {
            // A null workbook passes a null application too, so GetExcelInfo ends up starting its
            // own Excel instance.
            AddExcelInfoSection(activeWorkbook == null ? null : activeWorkbook.Application, activeWorkbook);
        }

        //Hierarchical Collections
        public HierarchicalCollection ExcelInfo { get; private set; }

        // Methods.
        // NB: Observe Activator.CreateInstance, avoid Excel Class
        private void AddExcelInfoSection(Excel.Application excelApp = null, Excel.Workbook activeWorkbook = null) {
            // Keeps the section that the base report's Add returns, so it can be reached later
            // through ExcelInfo.
            ExcelInfo = Add(GetExcelInfo(excelApp, activeWorkbook));
        }

        public static HierarchicalCollection GetExcelInfo(Excel.Application excelApp = null, Excel.Workbook activeWorkbook = null) {
            var excelInfo = new HierarchicalCollection("Microsoft Excel Information", "");
            try {
                // The workbook's own application takes precedence over any application argument.
                if(activeWorkbook != null) {
                    excelApp = activeWorkbook.Application;
                }
                if (excelApp == null){
                    // With no application given, one is started through Activator, as the comment
                    // above says, from its class, as mono activates no COM class id.
                    Type type = typeof(Excel.Application);
                    excelApp = (Excel.Application)Activator.CreateInstance(type);
                }
                excelInfo.Add("Excel Folder", HTMLHelper.LocalFileLink(excelApp.Path));
                // The raw version string is followed by its description in parentheses, built by
                // XLVersion.Description from that same string.
                excelInfo.Add("Excel Version", excelApp.Version + " " + Str.Enclose(XLVersion.Description(excelApp.Version), "()"));
                excelInfo.Add("Excel Build", excelApp.Build.ToString());
                excelInfo.Add("MS Query", GetMSQueryInfo());
                excelInfo.Add("Open WorkBooks", XLHelper.GetOpenWorkbooksPathList("<br/>"));
                excelInfo.Add("Active WorkBook", Excel_New.WorkbookName(activeWorkbook, false, true, true, true));
                excelInfo.Add("Excel Addins", XLAddinHelper.GetAddInsNames("<br/>"));
            } catch (Exception x) {
                Log.Exception(x);
                // This row is appended after any rows added before the failure, not in place of
                // them.
                excelInfo.Add("Excel information is not available in this context.", "");
            }  finally {
                // A COM application object is released here in every case, including one supplied
                // by the caller, so callers should not rely on their reference after this call.
                if (excelApp != null && System.Runtime.InteropServices.Marshal.IsComObject(excelApp)) {
                    System.Runtime.InteropServices.Marshal.ReleaseComObject(excelApp);
                }
            }
            return excelInfo;
        }

        private static string GetMSQueryInfo() {
            string msquery = Reg.GetValue(Microsoft.Win32.RegistryHive.LocalMachine, @"SOFTWARE\Microsoft\Shared Tools\MSQuery", "Path");
            // A missing or empty registry value is shown as a red NOT DETECTED; otherwise the path
            // is expanded to its long form and shown as a local file link.
            return string.IsNullOrEmpty(msquery) ? BasicReport.HighlightAsRed("NOT DETECTED") : HTMLHelper.LocalFileLink(Files.GetLongPath(msquery));
        }
    }
}

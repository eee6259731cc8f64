// Stand-in for Excel's interop assembly: workbooks and their sheet collections, in memory. Opening
// a file checks that it exists and takes its name and format; the cells of a file are not read.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using Microsoft.Office.Core;

namespace Microsoft.Office.Interop.Excel
{
    public class Workbooks : IEnumerable
    {
        readonly Application mApplication;
        readonly List<Workbook> mItems = new List<Workbook>();
        readonly Dictionary<string, int> mNumbers = new Dictionary<string, int>(StringComparer.OrdinalIgnoreCase);

        internal Workbooks(Application application)
        {
            mApplication = application;
        }

        /// <summary>Open add-ins are not members of the collection, as in Excel.</summary>
        List<Workbook> Listed => mItems.Where(w => !w.IsAddin).ToList();

        /// <summary>By name, with or without its extension.</summary>
        public Workbook this[object Index]
        {
            get
            {
                string name = Convert.ToString(Index);
                return Listed.Find(w => string.Equals(w.Name, name, StringComparison.OrdinalIgnoreCase)
                                     || string.Equals(System.IO.Path.GetFileNameWithoutExtension(w.Name), name, StringComparison.OrdinalIgnoreCase))
                    ?? throw Xl.BadIndex();
            }
        }

        /// <summary>A new workbook "BookN", or one made from a template file and named after it ("Report1").</summary>
        public Workbook Add([Optional] object Template)
        {
            string name = "Book";
            if (!Xl.IsMissing(Template))
            {
                string template = Convert.ToString(Template);
                if (!File.Exists(template))
                    throw Xl.Error("Sorry, we couldn't find " + template + ". Is it possible it was moved, renamed or deleted?");
                name = System.IO.Path.GetFileNameWithoutExtension(template);
            }
            mNumbers.TryGetValue(name, out int number);
            mNumbers[name] = ++number;
            return Added(new Workbook(mApplication, name + number, string.Empty, XlFileFormat.xlOpenXMLWorkbook));
        }

        /// <summary>Opens a workbook or add-in file; one already open is returned as it is.</summary>
        public Workbook Open(string Filename)
        {
            string fullName = System.IO.Path.GetFullPath(Filename);
            if (!File.Exists(fullName))
                throw Xl.Error("Sorry, we couldn't find " + Filename + ". Is it possible it was moved, renamed or deleted?");
            Workbook open = mItems.Find(w => string.Equals(w.FullName, fullName, StringComparison.OrdinalIgnoreCase));
            if (open != null)
                return open;
            string extension = System.IO.Path.GetExtension(fullName).ToLowerInvariant();
            XlFileFormat format = extension == ".xls" || extension == ".xlt" || extension == ".xla" ? XlFileFormat.xlExcel8
                : extension == ".xlsm" || extension == ".xltm" || extension == ".xlam" ? XlFileFormat.xlOpenXMLWorkbookMacroEnabled
                : XlFileFormat.xlOpenXMLWorkbook;
            var workbook = new Workbook(mApplication, System.IO.Path.GetFileName(fullName), System.IO.Path.GetDirectoryName(fullName), format);
            workbook.IsAddin = extension == ".xla" || extension == ".xlam";
            if (workbook.IsAddin && Application.AddInMacros.TryGetValue(workbook.Name, out var macros))
                foreach (var macro in macros)
                    mApplication.Macros[macro.Key] = macro.Value;
            return Added(workbook);
        }

        Workbook Added(Workbook workbook)
        {
            mItems.Add(workbook);
            if (!workbook.IsAddin)
                workbook.ActiveWorksheet.Activate();
            return workbook;
        }

        internal void Clear()
        {
            mItems.Clear();
            mApplication.ActiveWorkbook = null;
        }

        public IEnumerator GetEnumerator() => Listed.GetEnumerator();
    }

    public class Workbook
    {
        internal Workbook(Application application, string name, string path, XlFileFormat fileFormat)
        {
            Application = application;
            Name = name;
            Path = path;
            FileFormat = fileFormat;
            Names = new Names(this);
            Worksheets = new Sheets(this);
            ActiveWorksheet = Worksheets.Add();
        }

        public Application Application { get; }
        public string Name { get; }
        /// <summary>Empty until the workbook is saved.</summary>
        public string Path { get; }
        public string FullName => Path.Length == 0 ? Name : System.IO.Path.Combine(Path, Name);
        public XlFileFormat FileFormat { get; }
        /// <summary>Whether the workbook carries VBA code; the stand-in reads no files, so a host sets it.</summary>
        public bool HasVBProject { get; set; }
        internal bool IsAddin { get; set; }

        public Sheets Worksheets { get; }
        public Sheets Sheets => Worksheets;
        public dynamic ActiveSheet => ActiveWorksheet;
        internal Worksheet ActiveWorksheet { get; set; }
        public Names Names { get; }
        public dynamic CustomDocumentProperties { get; } = new DocumentProperties();
    }

    public class Sheets : IEnumerable
    {
        readonly Workbook mWorkbook;
        readonly List<Worksheet> mItems = new List<Worksheet>();
        int mAdded;

        internal Sheets(Workbook workbook)
        {
            mWorkbook = workbook;
        }

        public int Count => mItems.Count;

        /// <summary>By 1-based position or by name in any case.</summary>
        public dynamic this[object Index]
        {
            get
            {
                if (Index is int position && position >= 1 && position <= mItems.Count)
                    return mItems[position - 1];
                return Find(Convert.ToString(Index)) ?? throw Xl.BadIndex();
            }
        }

        internal Worksheet Find(string name) => mItems.Find(s => string.Equals(s.Name, name, StringComparison.OrdinalIgnoreCase));

        /// <summary>
        /// A new sheet "SheetN", placed before the active sheet unless Before or After says where;
        /// it becomes the active sheet.
        /// </summary>
        public dynamic Add([Optional] object Before, [Optional] object After, [Optional] object Count, [Optional] object Type)
        {
            string name;
            do name = "Sheet" + ++mAdded; while (Find(name) != null);
            var sheet = new Worksheet(mWorkbook, name, "Sheet" + mAdded);
            int index = After is Worksheet after ? mItems.IndexOf(after) + 1
                : Before is Worksheet before ? mItems.IndexOf(before)
                : Math.Max(0, mItems.IndexOf(mWorkbook.ActiveWorksheet));
            mItems.Insert(index, sheet);
            if (mWorkbook.ActiveWorksheet != null)
                sheet.Activate();
            return sheet;
        }

        public IEnumerator GetEnumerator() => mItems.ToList().GetEnumerator();
    }
}

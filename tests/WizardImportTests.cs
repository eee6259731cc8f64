/*
 * Drives the import formula wizard end to end through ShowWizard, with the invoice workbook. The
 * tests check the steps it shows, the messages it raises and the values it hands back through its
 * ref arguments. ShowAt starts two WinForms timers before the modal call. One records and answers
 * every message box; the other plays a queue of steps on the wizard form, one step per tick. Excel
 * cell picks are answered from a queue through the workbook's AnswerInputBox hook. The helpers
 * find controls by name and work lists, check boxes and the values grid as a user would. The class
 * also saves and restores the LastImportFormat registry value that carries the chosen import type
 * from one run to the next.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Lorrorio.OC.Import.Wizard;
using Microsoft.Win32;
using WizardExample;
using Xunit;

namespace Lorrorio.Tests
{
    using Excel = Microsoft.Office.Interop.Excel;

    /// <summary>
    /// The Import Formula Wizard as the Excel add-in calls it: ShowWizard on the formats of
    /// examples/wizard/formats and the invoice workbook of the host example, whose add-in answers the
    /// events. AP Invoice and GL Entry are licensed (0x21), JC Direct Cost is not.
    /// </summary>
    public class WizardImportTests : IDisposable
    {
        /// <summary>
        /// Relative to the test output folder; passed to ShowWizard as the folder of format
        /// definitions.
        /// </summary>
        static readonly string Formats = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "..", "examples", "wizard", "formats");
        /// <summary>
        /// Under the current user's hive. TheImportTypeChosen_IsSelectedAtTheNextStart reads the
        /// effect of LastImportFormat here, and the value is restored after each test.
        /// </summary>
        const string OptionsKey = @"SOFTWARE\Event 1\OCIWizard\Options";
        /// <summary>
        /// Null when the value did not exist; Dispose then deletes it instead of writing it back.
        /// </summary>
        readonly object mLastImportFormat;

        public WizardImportTests()
        {
            // The runner gives no entry assembly, as Excel does; App then looks for %windir%, which mono does not set.
            if (Environment.GetEnvironmentVariable("windir") == null) Environment.SetEnvironmentVariable("windir", @"C:\Windows");
            // OpenSubKey returns null when the key is missing, which the null-conditional turns
            // into a null saved value.
            using (var key = Registry.CurrentUser.OpenSubKey(OptionsKey))
                mLastImportFormat = key?.GetValue("LastImportFormat");
        }

        public void Dispose()
        {
            // CreateSubKey opens the key or creates it. DeleteValue with false does not throw when
            // the value is absent.
            using (var key = Registry.CurrentUser.CreateSubKey(OptionsKey))
                if (mLastImportFormat == null) key.DeleteValue("LastImportFormat", false); else key.SetValue("LastImportFormat", mLastImportFormat);
        }

        /// <summary>What ShowWizard handed back, and the messages shown on the way (each answered Yes or OK).</summary>
        class Run
        {
            /// <summary>
            /// ShowWizard's return code: the tests expect 0 after Finish and 1 when the run ends
            /// with Cancel.
            /// </summary>
            public int Rc;
            /// <summary>
            /// A ref result still "-" shows the wizard left that argument untouched;
            /// Cancel_HandsNothingBack expects all four to stay "-".
            /// </summary>
            public string Target = "$F$3", FileFormat = "-", Parent = "-", RowType = "-", RowKey = "-";
            /// <summary>
            /// One row per value, with columns for name, value, reference flag and caption, as
            /// Finish_WithLinkedCells reads them.
            /// </summary>
            public string[,] Values;
            public bool Grid;
            /// <summary>
            /// Each entry is a message box's private string fields joined by "|", so tests look for
            /// text in it with Assert.Contains.
            /// </summary>
            public readonly List<string> Messages = new List<string>();
        }

        /// <summary>
        /// Shows the wizard at the target cell and plays the steps on it, one per timer tick while it is shown;
        /// messages are answered Yes or OK and cells picked in Excel from picks. The wizard is cancelled when a step fails
        /// or after 30 s.
        /// </summary>
        static Run Show(IEnumerable<string> picks, params Action<Form>[] steps) { return ShowAt("$F$3", picks, steps); }

        /// <summary>
        /// Runs wholly on the test thread. The timers fire inside ShowWizard's modal loop, so steps
        /// and answers run while the call waits.
        /// </summary>
        static Run ShowAt(string target, IEnumerable<string> picks, params Action<Form>[] steps)
        {
            var run = new Run { Target = target };
            Excel.Workbook workbook = AddIn.InvoiceWorkbook();
            // Each Excel cell pick dequeues the next address. A pick with an empty queue makes
            // Dequeue throw InvalidOperationException.
            var answers = new Queue<string>(picks ?? new string[0]);
            workbook.Application.AnswerInputBox = (prompt, text) => answers.Dequeue();
            var wizard = new ImportFormulaWizard();
            // The host example's add-in answers the wizard's events for this workbook.
            new AddIn(workbook).Answer(wizard);
            var queue = new Queue<Action<Form>>(steps);
            Exception failure = null;
            // Start of the 30 s limit after which the player closes the wizard.
            var started = DateTime.Now;
            // Two timers: mono does not fire a timer again while its tick is running, and a step's tick
            // runs on through the message boxes it opens.
            using (var answerer = new System.Windows.Forms.Timer { Interval = 50 })
            using (var player = new System.Windows.Forms.Timer { Interval = 50 })
            {
                // Any visible form other than the wizard counts as a message box. OrderBy puts a
                // button reading Yes (ignoring &) or OK first, and that button is clicked; with
                // neither, the first button is clicked.
                answerer.Tick += (s, e) =>
                {
                    var box = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Visible && f.Name != "frmWiz");
                    if (box == null) return;
                    run.Messages.Add(string.Join("|", box.GetType().GetFields(BindingFlags.Instance | BindingFlags.NonPublic).Where(x => x.FieldType == typeof(string)).Select(x => x.GetValue(box))));
                    box.Controls.OfType<Button>().OrderBy(b => b.Text.Replace("&", "") == "Yes" || b.Text == "OK" ? 0 : 1).First().PerformClick();
                };
                player.Tick += (s, e) =>
                {
                    // Does nothing until the wizard form, named frmWiz, is visible.
                    var form = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Visible && f.Name == "frmWiz");
                    if (form == null) return;
                    // Once a step has failed or 30 s have passed, every tick closes the wizard,
                    // which ends ShowWizard.
                    if (failure != null || DateTime.Now - started > TimeSpan.FromSeconds(30))
                        form.Close();
                    else if (queue.Count > 0)
                    {
                        // One step per tick. An exception is stored and rethrown after ShowWizard
                        // returns, as the inner exception of "A step failed".
                        try { queue.Dequeue()(form); }
                        catch (Exception x) { failure = x; }
                    }
                };
                answerer.Start();
                player.Start();
                // The workbook's defined names, passed by ref as ShowWizard requires.
                string[] names = AddIn.Names(workbook);
                // Blocks until the wizard closes, while both timers run in its message loop. Each
                // ref result lands in a field of run.
                run.Rc = wizard.ShowWizard(workbook, Formats, 0x21, ref names, ref run.Target, ref run.FileFormat, ref run.Parent, ref run.RowType, ref run.RowKey, ref run.Values, ref run.Grid);
            }
            if (failure != null) throw new Exception("A step failed", failure);
            // Every queued step must have run; a leftover step means the wizard closed early.
            Assert.Empty(queue);
            return run;
        }

        static T Find<T>(Control parent, string name) where T : Control { return UiDriver.Find<T>(parent, name); }
        static string Title(Form f) { return Find<Label>(f, "lblTitle").Text; }
        static void Click(Form f, string button) { Find<Button>(f, button).PerformClick(); }
        /// <summary>
        /// The named control is either a ListView or a control that wraps one; in the latter case
        /// the first ListView among its direct children is used.
        /// </summary>
        static ListView List(Form f, string control) { var c = Find<Control>(f, control); return c as ListView ?? c.Controls.OfType<ListView>().First(); }
        static string[] Items(Form f, string control) { return List(f, control).Items.Cast<ListViewItem>().Select(i => i.Text).ToArray(); }

        /// <summary>Selects the item as a click does; the record type list tells of it a timer tick later.</summary>
        static void Select(Form f, string control, string item)
        {
            var list = List(f, control);
            list.SelectedItems.Clear();
            // Single throws when no item has that text, or more than one does.
            list.Items.Cast<ListViewItem>().Single(i => i.Text == item).Selected = true;
            Settle();
        }

        /// <summary>
        /// Four rounds of a 50 ms sleep followed by DoEvents, about 200 ms. Timer work queued by a
        /// selection runs before the step goes on.
        /// </summary>
        static void Settle() { for (int i = 0; i < 4; i++) { Thread.Sleep(50); Application.DoEvents(); } }

        /// <summary>
        /// Sets every item's check state, so listed names end up checked and all others unchecked.
        /// </summary>
        static void Check(Form f, params string[] columns)
        {
            foreach (ListViewItem item in List(f, "ucColumns1").Items)
                item.Checked = columns.Contains(item.Text);
        }

        static DataGridView Grid(Form f) { return Find<DataGridView>(f, "dgvValues"); }
        /// <summary>
        /// The row whose Column cell holds the name; Single fails on none or several.
        /// </summary>
        static DataGridViewRow Row(Form f, string column) { return Grid(f).Rows.Cast<DataGridViewRow>().Single(r => (string)r.Cells["Column"].Value == column); }

        /// <summary>
        /// Types into the row's value cell and leaves it. Under mono the first new item of the list is
        /// refused (its combo cell throws an ArgumentNullException when the list grows while it is edited),
        /// so the cell is left a second time, as a user does.
        /// </summary>
        static void Type(Form f, string column, string text)
        {
            var grid = Grid(f);
            grid.CurrentCell = Row(f, column).Cells["Value"];
            // Opens the editor, replaces its text and marks the cell dirty, so leaving the cell
            // commits the new value.
            grid.BeginEdit(true);
            grid.EditingControl.Text = text;
            grid.NotifyCurrentCellDirty(true);
            // Leaving means moving to the same row's Column cell. The loop stops as soon as the
            // current cell is off Value, after at most two moves.
            for (int i = 0; i < 2 && grid.CurrentCell.OwningColumn.Name == "Value"; i++)
                grid.CurrentCell = Row(f, column).Cells["Column"];
        }

        /// <summary>Clicks the row's cell picker button.</summary>
        static void PickFor(Form f, string column)
        {
            var grid = Grid(f);
            // OnCellClick is protected, so reflection invokes it with the Button column's index
            // and the row's index. This raises CellClick as a mouse click would.
            typeof(DataGridView).GetMethod("OnCellClick", BindingFlags.Instance | BindingFlags.NonPublic)
                .Invoke(grid, new object[] { new DataGridViewCellEventArgs(grid.Columns["Button"].Index, Row(f, column).Index) });
        }

        /// <summary>
        /// A static delegate, so steps can write Next(f) like a call.
        /// </summary>
        static Action<Form> Next = f => Click(f, "cmdNext");

        [Fact]
        public void TypeOfImport_ListsTheDefinitions_GreysTheUnlicensed_AndWarnsWhenOneIsChosen()
        {
            string[] greyed = null;
            var run = Show(null,
                f =>
                {
                    Assert.Equal("Type of Import", Title(f));
                    // An item counts as greyed when it is drawn in SystemColors.GrayText.
                    greyed = List(f, "ucImportType1").Items.Cast<ListViewItem>().Where(i => i.ForeColor == System.Drawing.SystemColors.GrayText).Select(i => i.Text).ToArray();
                    Assert.Equal(new[] { "AP Invoice", "GL Entry", "JC Direct Cost" }, Items(f, "ucImportType1").OrderBy(t => t));
                    Select(f, "ucImportType1", "JC Direct Cost");
                    Next(f);
                    Assert.Equal("Columns", Title(f));
                    Click(f, "cmdCancel");
                });
            Assert.Equal(new[] { "JC Direct Cost" }, greyed);
            // Choosing the unlicensed type raises exactly one message, answered OK, and the wizard
            // still moves on to Columns.
            Assert.Contains("not licensed on this computer", Assert.Single(run.Messages));
        }

        [Fact]
        public void TypeOfData_IsSkippedForADefinitionOfOneRecordType_BothWays()
        {
            var titles = new List<string>();
            // AP Invoice has several record types, so its next step is Type of Data. GL Entry goes
            // straight to Columns, and Back from there lands on Type of Import, skipping Type of
            // Data both ways.
            Show(null,
                f => { Select(f, "ucImportType1", "AP Invoice"); Next(f); titles.Add(Title(f)); },
                f => { Click(f, "cmdBack"); Select(f, "ucImportType1", "GL Entry"); Next(f); titles.Add(Title(f)); },
                f => { Click(f, "cmdBack"); titles.Add(Title(f)); Click(f, "cmdCancel"); });
            Assert.Equal(new[] { "Type of Data", "Columns", "Type of Import" }, titles);
        }

        [Fact]
        public void ParentRecord_IsAskedForWhenTheRecordHasOne_AndRefusesACellOfAnotherKindOrTheTarget()
        {
            var parentCombo = new List<string>();
            string title = null;
            // The first pick, A2, comes back in the parent combo as VendorCode, and Next refuses
            // it. The typed target $F$3 is refused too. The second pick, F2, is accepted and leads
            // to Custom Layout.
            var run = Show(new[] { "A2", "F2" },
                f => { Select(f, "ucImportType1", "AP Invoice"); Next(f); },
                f => { Select(f, "ucRecordType1", "invoice"); Next(f); title = Title(f); Click(f, "cmdBack"); },
                f => { Select(f, "ucRecordType1", "distribution"); Next(f); },
                f => { Assert.Equal("Parent Record", Title(f)); Click(f, "cmdSelectCell"); },
                f => { parentCombo.Add(Find<ComboBox>(f, "cboCellAddress").Text); Next(f); Assert.Equal("Parent Record", Title(f)); },
                f => { Find<ComboBox>(f, "cboCellAddress").Text = "$F$3"; Next(f); Assert.Equal("Parent Record", Title(f)); },
                f => { Click(f, "cmdSelectCell"); },
                f => { parentCombo.Add(Find<ComboBox>(f, "cboCellAddress").Text); Next(f); title += "," + Title(f); Click(f, "cmdCancel"); });
            // The invoice has no parent: its next step is Columns.
            Assert.Equal("Columns,Custom Layout", title);
            Assert.Equal(new[] { "VendorCode", "$F$2" }, parentCombo);
            // Three messages, in order: the warning on changing the record type after going back,
            // the refused VendorCode cell, and the target offered as parent.
            Assert.Equal(3, run.Messages.Count);
            Assert.Contains("If you change the record type, then selections you made in subsequent steps will be discarded.", run.Messages[0]);
            Assert.Contains("VendorCode does not contain a TSImport function.", run.Messages[1]);
            Assert.Contains("\"$F$3\" is already being used as the destination for the new OCImport function.", run.Messages[2]);
        }

        [Fact]
        public void CustomLayout_OffersTheViewsOfCustomXml_AndItsColumns_AndNamesTheRowType()
        {
            string[] layouts = null, columns = null;
            // The distribution's parent is the pick F2. The chosen JobCost layout is appended to
            // the record type, giving the row type Distribution_JobCost.
            var run = Show(new[] { "F2" },
                f => { Select(f, "ucImportType1", "AP Invoice"); Next(f); },
                f => { Select(f, "ucRecordType1", "distribution"); Next(f); Click(f, "cmdSelectCell"); },
                f => { Next(f); Assert.Equal("Custom Layout", Title(f)); layouts = Items(f, "lvwLayout"); Select(f, "lvwLayout", "JobCost"); Next(f); },
                f => { columns = Items(f, "ucColumns1"); Check(f, "Amount"); Next(f); Type(f, "Amount", "250"); Click(f, "cmdFinish"); });
            // Layouts are listed in this order, Expense before JobCost.
            Assert.Equal(new[] { "Expense", "JobCost" }, layouts);
            Assert.Equal(new[] { "Job", "Cost code", "Amount" }, columns);
            Assert.Equal(0, run.Rc);
            Assert.Equal(new[] { "APInvoice", "$F$2", "Distribution_JobCost" }, new[] { run.FileFormat, run.Parent, run.RowType });
        }

        [Fact]
        public void Columns_OffersTheDefinedColumnsAndCustomOnes_ButNotFixedOrNull_AndOneMustBeChosen()
        {
            string[] columns = null, glColumns = null;
            // The first Next on Columns is taken with nothing checked, so the step stays on
            // Columns and raises the message asserted below.
            var run = Show(null,
                f => { Select(f, "ucImportType1", "AP Invoice"); Next(f); },
                f => { Select(f, "ucRecordType1", "invoice"); Next(f); columns = Items(f, "ucColumns1"); Next(f); Assert.Equal("Columns", Title(f)); },
                // Values stays closed without a column also where the record type was chosen for the user;
                // the list then holds only that type's columns.
                f => { Click(f, "cmdBack"); Click(f, "cmdBack"); Select(f, "ucImportType1", "GL Entry"); Next(f); Settle(); glColumns = Items(f, "ucColumns1"); },
                f => { Click(f, "cmdBack"); Click(f, "cmdFinish"); Settle(); Click(f, "cmdCancel"); });
            // The defined columns of the invoice record, followed by one custom column named by
            // its number.
            Assert.Equal(new[] { "Vendor", "Invoice number", "Invoice date", "Custom Column 6" }, columns);
            Assert.Equal(new[] { "Account", "Debit", "Credit", "Custom Column 4", "Custom Column 5" }, glColumns);
            // The run ends with Cancel, so the return code is 1.
            Assert.Equal(1, run.Rc);
            Assert.Contains("You must select at least one column.", run.Messages[0]);
        }

        [Fact]
        public void Finish_WithLinkedCells_ReturnsTheTargetFormatRowTypeKeyAndValues()
        {
            // A2 answers the pick for Vendor and C3 the pick for Invoice date; Invoice number is
            // typed.
            var run = Show(new[] { "A2", "C3" },
                f => { Select(f, "ucImportType1", "AP Invoice"); Next(f); },
                f => { Select(f, "ucRecordType1", "invoice"); Next(f); Check(f, "Vendor", "Invoice number", "Invoice date"); Next(f); Assert.Equal("Values", Title(f)); PickFor(f, "Vendor"); },
                f => { PickFor(f, "Invoice date"); },
                f => { Type(f, "Invoice number", "INV-1001"); Click(f, "cmdFinish"); });
            Assert.Empty(run.Messages);
            Assert.Equal(0, run.Rc);
            // With no parent record, Parent holds a pair of quote characters. The key combines the
            // vendor reference with the typed invoice number.
            Assert.Equal(new[] { "$F$3", "APInvoice", "\"\"", "Invoice", "TSKeyStr(VendorCode,\"INV-1001\")", "False" },
                new[] { run.Target, run.FileFormat, run.Parent, run.RowType, run.RowKey, run.Grid.ToString() });
            // Name, value, is reference, caption; a pick on the target's row keeps its row relative.
            Assert.Equal(new[] { "Vendor|VendorCode|True|Vendor", "Invoice|INV-1001|False|Invoice number", "Date|$C3|True|Invoice date" },
                Enumerable.Range(0, run.Values.GetLength(0)).Select(r => string.Join("|", Enumerable.Range(0, 4).Select(c => run.Values[r, c]))));
        }

        [Fact]
        public void Finish_WithAnEntryGrid_KeysOnTheGridRow_AndMovesOffAnOccupiedTarget()
        {
            var run = Show(new[] { "H10" },
                f => { Select(f, "ucImportType1", "GL Entry"); Next(f); Check(f, "Debit", "Account"); Next(f); },
                f => { Find<RadioButton>(f, "rbEntryGrid").PerformClick(); Click(f, "cmdFinish"); });
            Assert.Equal(0, run.Rc);
            // With the entry grid the row type is Entry, and the key refers to the row below the
            // target: target $F$3 gives TSKeyStr($F4).
            Assert.Equal(new[] { "$F$3", "GLEntry", "Entry", "TSKeyStr($F4)", "True" }, new[] { run.Target, run.FileFormat, run.RowType, run.RowKey, run.Grid.ToString() });
            // Values follow the order of the column list, Account before Debit, not the order they
            // were checked in.
            Assert.Equal(new[] { "Account", "Debit" }, Enumerable.Range(0, run.Values.GetLength(0)).Select(r => run.Values[r, 0]));

            // On F2 stands the invoice's import function: the user is asked to pick another cell.
            var moved = ShowAt("$F$2", new[] { "H10" },
                f => { Select(f, "ucImportType1", "GL Entry"); Next(f); Check(f, "Account"); Next(f); },
                f => { Find<RadioButton>(f, "rbEntryGrid").PerformClick(); Click(f, "cmdFinish"); });
            Assert.Contains("There is already an import function in the destination cell.", Assert.Single(moved.Messages));
            // The pick H10 becomes the new target, and the key follows it to the row below: $H$10
            // gives TSKeyStr($H11).
            Assert.Equal(new[] { "$H$10", "TSKeyStr($H11)" }, new[] { moved.Target, moved.RowKey });
        }

        [Fact]
        public void Cancel_HandsNothingBack()
        {
            var run = Show(null,
                f => { Select(f, "ucImportType1", "GL Entry"); Next(f); Check(f, "Account"); Next(f); Click(f, "cmdCancel"); });
            Assert.Equal(1, run.Rc);
            // Cancel leaves every ref argument as passed in: the target, the "-" sentinels, null
            // values and false.
            Assert.Equal(new object[] { "$F$3", "-", "-", "-", "-", null, false }, new object[] { run.Target, run.FileFormat, run.Parent, run.RowType, run.RowKey, run.Values, run.Grid });
        }

        [Fact]
        public void TheImportTypeChosen_IsSelectedAtTheNextStart()
        {
            // Each Show starts a new wizard. The type chosen before Next in one run is the one
            // selected when the next run opens.
            string[] selected = new string[2];
            Show(null, f => { Select(f, "ucImportType1", "GL Entry"); Next(f); Click(f, "cmdCancel"); });
            Show(null, f => { selected[0] = List(f, "ucImportType1").SelectedItems[0].Text; Select(f, "ucImportType1", "AP Invoice"); Next(f); Click(f, "cmdCancel"); });
            Show(null, f => { selected[1] = List(f, "ucImportType1").SelectedItems[0].Text; Click(f, "cmdCancel"); });
            Assert.Equal(new[] { "GL Entry", "AP Invoice" }, selected);
        }
    }
}

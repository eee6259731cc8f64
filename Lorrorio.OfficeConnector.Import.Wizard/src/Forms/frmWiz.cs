/*
 * Runs a modal, step-by-step Excel wizard that collects the settings for an import function and
 * hands them back to the caller through ShowForm's ref parameters. Steps move from import type to
 * record type, optional parent record, optional custom layout, columns and values; each step's
 * user control is initialized once and then docked into the table layout's central cell when
 * shown. ucNav1 holds the current step and a bit mask of reachable steps, which the selection
 * handlers keep in line with the choices made, while emMaxStep records the furthest step already
 * initialized, so earlier changes can force later steps to reload. When a cell has to be picked in
 * the workbook, the form hides itself and is shown again by the loop in zzShowFormHideable.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Lorrorio.CoreUI.Forms;
using Lorrorio.Core;
using Lorrorio.CoreUI;
using Lorrorio.Excel;
using Lorrorio.OC.Import.Wizard.Controls;
using Microsoft.Office.Interop.Excel;
using System.IO;
using System.Xml;
using Lorrorio.Core.Utility;
using Lorrorio.CoreUI.UserControls;

namespace Lorrorio.OC.Import.Wizard.Forms
{
    internal partial class frmWiz : StandardForm
    {
        /// <summary>
        /// Column 3 of tlpMain is its only percent-sized column, lying between the 160-pixel
        /// navigation column and the 10-pixel right margin, so the step's content fills the width
        /// that is left.
        /// </summary>
        private const int imcContentCol = 3;

        /// <summary>
        /// Row 2 is the percent-sized row under the 86-pixel title row and a 10-pixel spacer, so
        /// the step's content takes the height that remains above the button row.
        /// </summary>
        private const int imcContentRow = 2;

        /// <summary>
        /// Directory passed by the caller; custom.xml is read from it and it is handed to the
        /// import-type control.
        /// </summary>
        private string smFileFormatsDir;
        private efdFileFormat emEnabledFormats;
        private ImportFormulaWizard omWiz;
        private string smDestinationCell;
        private string[] smaNamedRanges;
        private ImportType omSelectedImportType;
        private cRecordType omSelectedRecordType;
        private CustomLayout omSelectedLayout;
        private System.Xml.XmlElement omCustomLayouts;
        /// <summary>
        /// Set by PromptForCellAddress before hiding the form so that zzShowFormHideable shows the
        /// dialog again, and cleared once an entry-grid target is accepted so that Finish really
        /// ends the loop.
        /// </summary>
        private bool bmReShowForm = false;
        /// <summary>
        /// Lets frmWiz_FormClosing tell a Finish close apart from every other close, all of which
        /// are turned into Cancel.
        /// </summary>
        private bool bmClosingViaFinishClick;
        /// <summary>
        /// Furthest step whose control has been initialized. zzShowStep initializes a step only
        /// when it lies beyond this value, so lowering it after an earlier choice changes makes
        /// later steps reload with the new data.
        /// </summary>
        private efmdStep emMaxStep;


        /// <summary>
        /// Result of the dialog, read by ShowForm after the dialog loop ends; FormClosing sets
        /// Cancel unless Finish succeeded.
        /// </summary>
        private Lorrorio.Core.ReturnCode emReturnCode;

        /// <summary>
        /// Workbook in which cell selections are made; PromptForCellAddress passes it on to the
        /// range selector.
        /// </summary>
        private Workbook mWorkbook;

        /// <summary>
        /// Controls exist only after InitializeComponent, so the handler subscription has to come
        /// after it.
        /// </summary>
        public frmWiz(Microsoft.Office.Interop.Excel.Workbook workbook)
        {
            mWorkbook = workbook;

            InitializeComponent();
            zzSubscribeToControlEvents();
        }

        #region Public

        /// <summary>
        /// The ref values are overwritten only when the wizard ends with Success; after Cancel or
        /// any other code the caller's values stay as they were. The int result is the ReturnCode
        /// cast to its number.
        /// </summary>
        internal int ShowForm(ImportFormulaWizard ovWiz, string svFileFormatsDir, int evEnabledFormats, string[] svaNamedRanges, ref string srDestinationCell, ref string srFileDefinition, ref string srParent, ref string srRowType, ref string srRowKey, ref string[,] sraColumnValues, ref bool brCreateEntryGrid)
        {
            Log.Trace("svFileFormatsDir", svFileFormatsDir, "evEnabledFormats", evEnabledFormats, "svaNamedRanges", svaNamedRanges, "srDestinationCell", srDestinationCell, "srParent", srParent, "srRowType", srRowType, "srRowKey", srRowKey, "sraColumnValues", sraColumnValues, "brCreateEntryGrid", brCreateEntryGrid);

            omWiz = ovWiz;
            smFileFormatsDir = svFileFormatsDir;
            emEnabledFormats = (efdFileFormat)evEnabledFormats;
            smaNamedRanges = svaNamedRanges;
            smDestinationCell = srDestinationCell;
            // Null when custom.xml is missing or cannot be loaded; the import-type control
            // receives it either way.
            omCustomLayouts = zzGetCustomLayouts(svFileFormatsDir);
            zzInitUI();
            zzShowFormHideable();

            if (emReturnCode == ReturnCode.Success)
            {
                // srDestinationCell may differ from its value on entry, because the entry-grid
                // check can let the user pick a new destination.
                zzGetReturnValues(ref srDestinationCell, ref srFileDefinition, ref srParent, ref srRowType, ref srRowKey, ref sraColumnValues, ref brCreateEntryGrid);
            }

            return (int)emReturnCode;
        }
        #endregion

        #region Private

        /// <summary>
        /// Order matters: the destination and column values are set before zzRowKey reads them, and
        /// the column-values array is passed by ref to the row-key builders.
        /// </summary>
        private void zzGetReturnValues(ref string srDestinationCell, ref string srFileDefinition, ref string srParent, ref string srRowType, ref string srRowKey, ref string[,] sraColumnValues, ref bool brCreateEntryGrid)
        {
            srDestinationCell = smDestinationCell;
            srFileDefinition = omSelectedImportType.Key;
            srParent = zzParent();
            srRowType = zzRowType();
            sraColumnValues = ucValues1.ColumnValues;
            srRowKey = zzRowKey(srDestinationCell, ref sraColumnValues);
            brCreateEntryGrid = ucValues1.CreateEntryGrid;
        }

        private string zzParent()
        {
            // A missing parent becomes the text of an empty quoted literal, two double-quote
            // characters, so the result can still be used as a formula argument.
            string sRetVal = ucParentRecord1.ParentRecord;
            if (string.IsNullOrEmpty(sRetVal))
            {
                sRetVal = "\"\"";
            }

            return sRetVal;
        }

        /// <summary>
        /// Every title is preceded by the delimiter, so the result begins with one delimiter; for
        /// example, titles A and B with " or " give " or A or B". Callers strip it or use it as a
        /// leading break.
        /// </summary>
        private string zzParentTypeList(Dictionary<string, string> nvValidParentTypes, string svDelimiter)
        {
            string sParentTypeList = string.Empty;
            foreach (string sTitle in nvValidParentTypes.Values)
            {
                sParentTypeList = sParentTypeList + svDelimiter + sTitle;
            }

            return sParentTypeList;
        }

        /// <summary>
        /// Builds the row-key argument. The key cell is the destination's column with its row, one
        /// row lower when an entry grid is created (destination row 5 gives row 6). If no key list
        /// can be built, the same empty-literal text as zzParent is returned; otherwise the list is
        /// wrapped in a TSKeyStr call.
        /// </summary>
        private string zzRowKey(string svDestinationCell, ref string[,] sraColumnValues)
        {
            string sRowKeyCell = "$" + cCellRef.GetColumnLetter(svDestinationCell);
            if (ucValues1.CreateEntryGrid)
            {
                // GetRowNumber's result goes through Cast.ToInt here because one is added to it;
                // the other branch joins the row text as it is.
                sRowKeyCell = sRowKeyCell + (Lorrorio.Core.Utility.Cast.ToInt(cCellRef.GetRowNumber(svDestinationCell)) + 1).ToString();
            }
            else
            {
                sRowKeyCell = sRowKeyCell + cCellRef.GetRowNumber(svDestinationCell);
            }

            string sStrList = zzRowKeyStrList(ucValues1.CreateEntryGrid, sRowKeyCell, ref sraColumnValues);
            if (string.IsNullOrEmpty(sStrList))
            {
                return "\"\"";
            }
            else
            {
                return "TSKeyStr(" + sStrList + ")";
            }
        }

        /// <summary>
        /// Gives a comma-separated list with one entry per key column of the selected record type.
        /// An empty string is returned when there are no key columns, when any key column is not
        /// selected, or when a builder throws on an empty value or a missing grid column; the
        /// caller then falls back to the empty literal.
        /// </summary>
        private string zzRowKeyStrList(bool bvCreateEntryGrid, string svRowKeyCell, ref string[,] sraColumnValues)
        {
            try
            {
                int nDestCol = Lorrorio.Core.Utility.Cast.ToInt(cCellRef.GetColumnNumber(svRowKeyCell));
                int nDestRow = Lorrorio.Core.Utility.Cast.ToInt(cCellRef.GetRowNumber(svRowKeyCell));
                // Keys come from the record type committed at the data step, not from what
                // ucRecordType1 shows now.
                Dictionary<string, ColumnDef> nvKeyColumns = omSelectedRecordType.Keys;
                if (nvKeyColumns.Count < 1)
                {
                    return string.Empty;
                }

                string sRetVal = string.Empty;
                foreach (ColumnDef nvKeyCol in nvKeyColumns.Values)
                {
                    if (!nvKeyCol.IsSelected)
                    {
                        return string.Empty;
                    }
                    else
                    {
                        string sRowKeyCell;
                        if (bvCreateEntryGrid)
                        {
                            sRowKeyCell = zzRowKeyStrGrid(nDestCol, nDestRow, nvKeyCol, ref sraColumnValues);
                        }
                        else
                        {
                            sRowKeyCell = zzRowKeyStrValue(nvKeyCol);
                        }

                        // Each entry is added with a leading comma; the Substring(1) below drops
                        // the first one, so A and B give "A,B".
                        sRetVal = sRetVal + "," + sRowKeyCell;
                    }
                }

                if (!string.IsNullOrEmpty(sRetVal))
                {
                    sRetVal = sRetVal.Substring(1);
                }

                return sRetVal;
            }
            catch (Exception)
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Used without an entry grid. A cell reference goes into the formula as it is and any
        /// other value is quoted; an empty value throws, which zzRowKeyStrList turns into an empty
        /// key list.
        /// </summary>
        private string zzRowKeyStrValue(ColumnDef ovCol)
        {
            if (string.IsNullOrEmpty(ovCol.Value))
            {
                throw new Exception("Empty column value; TSKeyStr cannot be used.");
            }

            if (ovCol.IsCellRef)
            {
                return ovCol.Value;
            }
            else
            {
                return ovCol.Value.Quote("\"");
            }
        }

        /// <summary>
        /// The first index of sraColumnValues runs over columns and [i, 0] holds a column name. The
        /// key cell is the grid column at offset i from the row-key column, on the key row; with
        /// the row-key cell in column 4 and the key at index 2, column 6 of that row is used, with
        /// a $ before the column letter.
        /// </summary>
        private string zzRowKeyStrGrid(int ivStartCol, int ivRow, ColumnDef ovCol, ref string[,] sraColumnValues)
        {
            for (int ixCol = 0; ixCol <= sraColumnValues.GetLength(0) - 1; ixCol++)
            {
                if (sraColumnValues[ixCol, 0] == ovCol.Name)
                {
                    // Only the column gets a $, so the row part stays relative in the formula.
                    return "$" + cCellRef.GetColumnLetter(ivStartCol + ixCol) + ivRow;
                }
            }

            throw new Exception("Key column " + ovCol.Name.Quote("\"") + " not found in grid columns array.");
        }

        /// <summary>
        /// When the custom-layout step is reachable, the layout name is added; for example key
        /// "Task" and layout "Short" give "Task_Short".
        /// </summary>
        private string zzRowType()
        {
            string sReturnVal = omSelectedRecordType.Key;
            if ((ucNav1.ValidSteps & efmdStep.eCustomLayout) == efmdStep.eCustomLayout)
            {
                sReturnVal = sReturnVal + "_" + ucCustomLayout1.SelectedLayout().Name;
            }

            return sReturnVal;
        }

        /// <summary>
        /// Hiding a modally shown form ends its ShowDialog call; PromptForCellAddress does this to
        /// free the workbook, and the loop then shows the dialog again, keeping its state.
        /// Exceptions are logged and end the wizard with whatever emReturnCode holds.
        /// </summary>
        private void zzShowFormHideable()
        {
            try
            {
                do
                {
                    bmReShowForm = false;
                    ShowDialog();
                }
                while (bmReShowForm == true);
            }
            catch (Exception e)
            {
                Log.Exception(e, "bmReShowForm", bmReShowForm);
            }
        }

        private XmlElement zzGetCustomLayouts(string svFileFormatsDir)
        {
            string sCustomXml = Path.Combine(svFileFormatsDir, "custom.xml");
            if (!File.Exists(sCustomXml))
            {
                return null;
            }

            try
            {
                System.Xml.XmlDocument xmlDoc = new System.Xml.XmlDocument();
                // With no resolver, loading does not fetch external resources such as referenced
                // DTDs.
                xmlDoc.XmlResolver = null;
                xmlDoc.Load(sCustomXml);
                // SelectSingleNode gives null when the document element is not CustomViews, so a
                // file with another root acts like no file.
                return (XmlElement)xmlDoc.SelectSingleNode("CustomViews");
            }
            catch (Exception e)
            {
                // A load or parse failure is reported to the user and the wizard goes on without
                // custom layouts.
                Messaging.HandleUnexpected(e, "Unable to load the custom views defined in " + Str.Quote(sCustomXml, "\"") + ".");
                return null;
            }
        }

        private string zzParentSelectorLabel()
        {
            string sTypeList = zzParentTypeList(omSelectedRecordType.ValidParentTypes, " or ");
            if (!string.IsNullOrEmpty(sTypeList))
            {
                // Drops the leading " or " (4 characters) that zzParentTypeList puts before the
                // first title.
                sTypeList = sTypeList.Substring(4);
            }

            return "Please select the cell containing the parent " + sTypeList + ".";
        }

        #endregion

        #region UI

        /// <summary>
        /// Every step control starts hidden and outside the layout; only import type and data type
        /// are reachable. Resetting emMaxStep to eNone lets zzShowStep run the first step's
        /// initialization on each call of ShowForm.
        /// </summary>
        private void zzInitUI()
        {
            emMaxStep = efmdStep.eNone;
            ucImportType1.Visible = false;
            ucRecordType1.Visible = false;
            ucParentRecord1.Visible = false;
            ucCustomLayout1.Visible = false;
            ucColumns1.Visible = false;
            ucValues1.Visible = false;
            ucNav1.Initialize(efmdStep.eTypeOfImport, efmdStep.eTypeOfImport | efmdStep.eTypeOfData);
            zzShowStep(efmdStep.eTypeOfImport);
            zzSetButtonStates();
        }

        private void ucNav1_AfterNavigate(object sender, EventArgs e)
        {
            Log.TraceConsumeEvent(this, "ucNav1_AfterNavigate");
            zzSetButtonStates();
        }

        /// <summary>
        /// Runs validation of the step being left before the move is allowed. The target may be
        /// changed by validation (a new import type sends the user to the data step), so the
        /// checked and shown step is emNewStep, not e.Step. A move is also refused when the target
        /// is not in ValidSteps.
        /// </summary>
        private void ucNav1_BeforeNavigate(object sender, BeforeNavigateEventArgs e)
        {
            Log.TraceConsumeEvent(this, "ucNav1_BeforeNavigate");
            efmdStep emNewStep = e.Step;

            if (zzValidateCurrentStep(ref emNewStep) != ReturnCode.Success)
            {
                e.Cancel = true;
                Log.Trace("Validation of current step failed", "step", emNewStep, "Step", e.Step);
            }
            else if ((ucNav1.ValidSteps & emNewStep) == 0)
            {
                Log.Trace("Navigation canceled as the destination step is not valid", "step", emNewStep, "Step", e.Step);
                e.Cancel = true;
            }
            else
            {
                zzShowStep(emNewStep);
            }
        }

        private void cmdBack_Click(object sender, EventArgs e)
        {
            Log.TraceConsumeEvent(this, "cmdBack_Click");
            zzGoBack();
        }

        private void cmdNext_Click(object sender, EventArgs e)
        {
            Log.TraceConsumeEvent(this, "cmdNext_Click");
            zzGoForward();
        }

        private void ucImportType1_DoubleClick(object sender, EventArgs e)
        {
            Log.TraceConsumeEvent(this, "ucImportType1_DoubleClick");
            zzGoForward();
        }

        /// <summary>
        /// Reacts only once an import type has been committed and the user picks a different one;
        /// later steps become unreachable until the data step is passed again. The commit itself
        /// and any confirmation happen in zzValidateTypeOfImport.
        /// </summary>
        private void ucImportType1_SelectionChanged(object sender, EventArgs e)
        {
            Log.TraceConsumeEvent(this, "ucImportType1_SelectionChanged");
            if (omSelectedImportType == null)
            {
                return;
            }
            else if (omSelectedImportType == ucImportType1.SelectedImportType())
            {
                return;
            }
            else
            {
                ucNav1.ValidSteps = efmdStep.eTypeOfImport | efmdStep.eTypeOfData;//Unselect the other steps here
            }
        }

        /// <summary>
        /// Keeps reachable steps in line with the parent cell. Clearing it removes columns and
        /// values; setting it adds the next step (custom layout if the record type has layouts,
        /// else columns), plus columns and values if they were already initialized. Steps are only
        /// ever added here, never removed, in the non-empty case.
        /// </summary>
        private void ucParentRecord1_Change(object sender, EventArgs e)
        {
            Log.TraceConsumeEvent(this, "ucParentRecord1_Change");
            if (string.IsNullOrEmpty(ucParentRecord1.ParentRecord))
            {
                ucNav1.ValidSteps = ucNav1.ValidSteps &
                    ~efmdStep.eColumns &
                    ~efmdStep.eValues;
            }
            else
            {
                efmdStep smValidStepsForRecordType;
                // omSelectedRecordType is the committed type; this runs only after the data step
                // has been validated, which sets it.
                if (omSelectedRecordType.HasCustomLayouts)
                {
                    smValidStepsForRecordType = efmdStep.eCustomLayout;
                }
                else
                {
                    smValidStepsForRecordType = efmdStep.eColumns;
                }

                // Comparing emMaxStep with steps treats the numeric order of efmdStep values as
                // the order of the wizard's steps.
                if (emMaxStep >= efmdStep.eColumns)
                {
                    smValidStepsForRecordType = smValidStepsForRecordType | efmdStep.eColumns;
                }

                if (emMaxStep >= efmdStep.eValues)
                {
                    smValidStepsForRecordType = smValidStepsForRecordType | efmdStep.eValues;
                }

                ucNav1.ValidSteps = ucNav1.ValidSteps | smValidStepsForRecordType;
            }
        }

        private void ucRecordType1_DoubleClick(object sender, EventArgs e)
        {
            Log.TraceConsumeEvent(this, "ucRecordType1_DoubleClick");
            zzGoForward();
        }

        /// <summary>
        /// Three cases: nothing selected resets reachable steps to the first two; reselecting the
        /// committed type rebuilds the set from how far the wizard got; a different type opens only
        /// the first step that type needs.
        /// </summary>
        private void ucRecordType1_SelectionChanged(object sender, EventArgs e)
        {
            Log.TraceConsumeEvent(this, "ucRecordType1_SelectionChanged");
            cRecordType newRecordType = ucRecordType1.SelectedRecordType;
            if (newRecordType == null)
            {
                ucNav1.ValidSteps = efmdStep.eTypeOfImport | efmdStep.eTypeOfData;//Unselect the other steps here
            }
            else if (omSelectedRecordType == newRecordType)
            {
                ucNav1.ValidSteps = zzGetValidStepsCurrentRecordType();
            }
            else
            {
                ucNav1.ValidSteps = zzGetValidStepsNewRecordType(newRecordType);
            }
        }

        private void ucColumns1_SelectedChanged(object sender, EventArgs e)
        {
            Log.TraceConsumeEvent(this, "ucColumns1_SelectedChanged");
            // Any change on the columns step marks columns as the furthest point, so the values
            // step reinitializes next time it is shown.
            emMaxStep = efmdStep.eColumns;
            if (ucColumns1.SelectedColumns().Count > 0)
            {
                ucNav1.ValidSteps = ucNav1.ValidSteps | efmdStep.eValues;
            }
            else
            {
                ucNav1.ValidSteps = ucNav1.ValidSteps & ~efmdStep.eValues;
            }
        }

        private void ucCustomLayout1_DoubleClick(object sender, EventArgs e)
        {
            Log.TraceConsumeEvent(this, "ucCustomLayout1_DoubleClick");
            zzGoForward();
        }

        private void ucCustomLayout1_SelectedChanged(object sender, EventArgs e)
        {
            Log.TraceConsumeEvent(this, "ucCustomLayout1_SelectedChanged");
            if (ucCustomLayout1.SelectedLayout() == null)
            {
                ucNav1.ValidSteps = ucNav1.ValidSteps & ~efmdStep.eColumns;
            }
            else
            {
                ucNav1.ValidSteps = ucNav1.ValidSteps | efmdStep.eColumns;
            }
        }

        /// <summary>
        /// Adjusts the existing mask for the committed record type. For a type with parent and
        /// layouts and emMaxStep at the data step: parent is added, and custom layout, values and
        /// columns are all removed, so only the parent step is reachable past data. The bool tests
        /// use the non-short-circuit &amp; and |, which here give the same results as &amp;&amp;
        /// and ||.
        /// </summary>
        private efmdStep zzGetValidStepsCurrentRecordType()
        {
            efmdStep smValidSteps = ucNav1.ValidSteps;
            if (omSelectedRecordType.HasParent)
            {
                smValidSteps = smValidSteps | efmdStep.eParentRecord;
            }
            else
            {
                smValidSteps = smValidSteps & ~efmdStep.eParentRecord;
            }

            if (omSelectedRecordType.HasCustomLayouts)
            {
                if (emMaxStep <= efmdStep.eTypeOfData & omSelectedRecordType.HasParent)
                {
                    smValidSteps = smValidSteps & ~efmdStep.eCustomLayout;
                }
                else
                {
                    smValidSteps = smValidSteps | efmdStep.eCustomLayout;
                }
            }

            if (emMaxStep >= efmdStep.eColumns)
            {
                smValidSteps = smValidSteps | efmdStep.eValues;
            }
            else
            {
                smValidSteps = smValidSteps & ~efmdStep.eValues;
            }

            // Columns become reachable if the layout step was reached, if the parent step was
            // reached and no layout step exists, or if the type needs neither parent nor layout.
            if (emMaxStep >= efmdStep.eCustomLayout)
            {
                smValidSteps = smValidSteps | efmdStep.eColumns;
            }
            else if (emMaxStep >= efmdStep.eParentRecord & !omSelectedRecordType.HasCustomLayouts)
            {
                smValidSteps = smValidSteps | efmdStep.eColumns;
            }
            else if (!(omSelectedRecordType.HasParent | omSelectedRecordType.HasCustomLayouts))
            {
                smValidSteps = smValidSteps | efmdStep.eColumns;
            }
            else
            {
                smValidSteps = smValidSteps & ~efmdStep.eColumns;
            }

            return smValidSteps;
        }

        /// <summary>
        /// Only the first step the type needs after the data step is added, so later steps open one
        /// at a time as each is completed.
        /// </summary>
        private efmdStep zzGetValidStepsNewRecordType(cRecordType ovSelectedRecordType)
        {
            efmdStep smValidSteps;
            if (ovSelectedRecordType.HasParent)
            {
                smValidSteps = efmdStep.eParentRecord;
            }
            else if (ovSelectedRecordType.HasCustomLayouts)
            {
                smValidSteps = efmdStep.eCustomLayout;
            }
            else
            {
                smValidSteps = efmdStep.eColumns;
            }
            return efmdStep.eTypeOfImport | efmdStep.eTypeOfData | smValidSteps;
        }

        /// <summary>
        /// Mirrors zzGoForward, going back over the parent and layout steps that the committed
        /// record type does not use. Back from the first step stays on it.
        /// </summary>
        private void zzGoBack()
        {
            efmdStep emCurrentStep = ucNav1.CurrentStep;
            switch (ucNav1.CurrentStep)
            {
                case efmdStep.eTypeOfImport:
                    emCurrentStep = efmdStep.eTypeOfImport;
                    break;
                case efmdStep.eTypeOfData:
                    emCurrentStep = efmdStep.eTypeOfImport;
                    break;
                case efmdStep.eParentRecord:
                    emCurrentStep = efmdStep.eTypeOfData;
                    break;
                case efmdStep.eCustomLayout:
                    if (omSelectedRecordType.HasParent)
                    {
                        emCurrentStep = efmdStep.eParentRecord;
                    }
                    else
                    {
                        emCurrentStep = efmdStep.eTypeOfData;
                    }
                    break;
                case efmdStep.eColumns:
                    if (omSelectedRecordType.HasCustomLayouts)
                    {
                        emCurrentStep = efmdStep.eCustomLayout;
                    }
                    else if (omSelectedRecordType.HasParent)
                    {
                        emCurrentStep = efmdStep.eParentRecord;
                    }
                    else
                    {
                        emCurrentStep = efmdStep.eTypeOfData;
                    }
                    break;
                case efmdStep.eValues:
                    emCurrentStep = efmdStep.eColumns;
                    break;
            }

            ucNav1.CurrentStep = emCurrentStep;
            // If this lands on the data step and the import type has just one record type,
            // zzAutoRetreat goes back once more, skipping the step that zzAutoAdvance skips
            // forward.
            zzAutoRetreat();
        }

        /// <summary>
        /// Picks the next step from the current one and the record type's needs. On the data step
        /// it reads the control's selection rather than the committed type, because that step's
        /// validation has not run yet; with no selection it aims at columns.
        /// </summary>
        private void zzGoForward()
        {
            try
            {
                efmdStep emNewStep = ucNav1.CurrentStep;
                efmdStep emCurrentStep = ucNav1.CurrentStep;
                switch (emCurrentStep)
                {
                    case efmdStep.eTypeOfImport:
                        emNewStep = efmdStep.eTypeOfData;
                        break;
                    case efmdStep.eTypeOfData:
                        cRecordType recordType = ucRecordType1.SelectedRecordType;
                        if (recordType == null)
                        {
                            emNewStep = efmdStep.eColumns;
                        }
                        else if (recordType.HasParent)
                        {
                            emNewStep = efmdStep.eParentRecord;
                        }
                        else if (recordType.HasCustomLayouts)
                        {
                            emNewStep = efmdStep.eCustomLayout;
                        }
                        else
                        {
                            emNewStep = efmdStep.eColumns;
                        }
                        break;
                    case efmdStep.eParentRecord:
                        if (omSelectedRecordType.HasCustomLayouts)
                        {
                            emNewStep = efmdStep.eCustomLayout;
                        }
                        else
                        {
                            emNewStep = efmdStep.eColumns;
                        }
                        break;
                    case efmdStep.eCustomLayout:
                        emNewStep = efmdStep.eColumns;
                        break;
                    case efmdStep.eColumns:
                        emNewStep = efmdStep.eValues;
                        break;
                    case efmdStep.eValues:
                        // The last step maps to itself, so Next on it leaves the step unchanged.
                        emNewStep = efmdStep.eValues;
                        break;
                }

                ucNav1.CurrentStep = emNewStep;
            }
            catch (Exception e)
            {
                // Failures while moving are reported, and the auto-advance check below still runs.
                Messaging.HandleUnexpected(e);
            }

            zzAutoAdvance();
        }

        /// <summary>
        /// Skips a choice with only one answer: on the data step with a single record type, that
        /// type is selected, the selection handler is run directly to update reachable steps, and
        /// the wizard moves forward again. The recursive zzGoForward calls back here, and the check
        /// on the current step ends it once the wizard is off the data step.
        /// </summary>
        private void zzAutoAdvance()
        {
            if (ucNav1.CurrentStep != efmdStep.eTypeOfData)
            {
                return;
            }

            if (omSelectedImportType.RecordTypes.Count == 1)
            {
                ucRecordType1.SelectedRecordType = omSelectedImportType.RecordTypes.ElementAt(0).Value;
                ucRecordType1_SelectionChanged(null, EventArgs.Empty);
                zzGoForward();
            }
        }

        private void zzAutoRetreat()
        {
            if (ucNav1.CurrentStep != efmdStep.eTypeOfData)
            {
                return;
            }

            if (omSelectedImportType.RecordTypes.Count == 1)
            {
                zzGoBack();
            }
        }

        /// <summary>
        /// Finish is enabled whenever the values step is reachable, not only while it is shown;
        /// zzSave validates what is on screen first. Enter triggers Finish on the last step and
        /// Next on every other one.
        /// </summary>
        private void zzSetButtonStates()
        {
            cmdBack.Enabled = ucNav1.CurrentStep > efmdStep.eTypeOfImport;
            cmdNext.Enabled = ucNav1.CurrentStep < efmdStep.eValues;
            cmdFinish.Enabled = !((ucNav1.ValidSteps & efmdStep.eValues) == 0);
            AcceptButton = (ucNav1.CurrentStep == efmdStep.eValues) ? cmdFinish : cmdNext;
        }

        private void frmWiz_Activated(object sender, EventArgs e)
        {
            try
            {
                zzGetContentControl(ucNav1.CurrentStep).Focus();
            }
            catch
            {
            }
        }

        /// <summary>
        /// Any close other than a successful Finish, including the title-bar close button, yields
        /// Cancel.
        /// </summary>
        private void frmWiz_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (!bmClosingViaFinishClick)
            {
                emReturnCode = ReturnCode.Cancel;
            }
        }

        private void frmWiz_Load(object sender, EventArgs e)
        {
            //Reminder:This line is necessary because setting these properties at design time causes them to revert back to defaults which is not desirable.

            tlpMain.Dock = System.Windows.Forms.DockStyle.Fill;
        }

        private void cmdCancel_Click(object sender, EventArgs e)
        {
            emReturnCode = Lorrorio.Core.ReturnCode.Cancel;
            Close();
        }

        /// <summary>
        /// A failed save leaves the dialog open and emReturnCode unchanged; the flag is set before
        /// Close so FormClosing keeps Success.
        /// </summary>
        private void cmdFinish_Click(object sender, EventArgs e)
        {
            if (zzSave() != ReturnCode.Success)
            {
                return;
            }

            emReturnCode = ReturnCode.Success;
            bmClosingViaFinishClick = true;
            Close();
        }

        /// <summary>
        /// When Finish is pressed before the values step, the step on screen is validated first and
        /// its possibly redirected target written back to ucNav1; then the values are checked.
        /// Values are checked even if the values step has never been shown.
        /// </summary>
        private ReturnCode zzSave()
        {
            efmdStep emNextStep = ucNav1.CurrentStep;

            if (emNextStep != efmdStep.eValues)
            {
                if (zzValidateCurrentStep(ref emNextStep) != ReturnCode.Success)
                {
                    return ReturnCode.Cancel;
                }
                else
                {
                    ucNav1.CurrentStep = emNextStep;
                }
            }

            return zzValidateValues();
        }

        #endregion

        #region Step Navigation

        /// <summary>
        /// Initializes a step's control with choices from earlier steps (import type, record type,
        /// layout, destination and named ranges); the import-type list starts from the last format
        /// saved in preferences. Exceptions are logged and rethrown.
        /// </summary>
        private ReturnCode zzInitStep(efmdStep evStep)
        {
            try
            {
                Log.Trace(evStep);
                switch (evStep)
                {
                    case efmdStep.eTypeOfImport:
                        ucImportType1.Initialize(omWiz, smFileFormatsDir, emEnabledFormats, omCustomLayouts, cPreferences.LastImportFormat);
                        break;
                    case efmdStep.eTypeOfData:
                        ucRecordType1.Initialize(omSelectedImportType);
                        break;
                    case efmdStep.eParentRecord:
                        ucParentRecord1.Initialize(smDestinationCell, smaNamedRanges, zzParentSelectorLabel());
                        break;
                    case efmdStep.eCustomLayout:
                        ucCustomLayout1.Initialize(omSelectedRecordType);
                        break;
                    case efmdStep.eColumns:
                        ucColumns1.Initialize(omSelectedRecordType, omSelectedLayout);
                        break;
                    case efmdStep.eValues:
                        ucValues1.Initialize(smDestinationCell, omSelectedRecordType, omSelectedLayout, smaNamedRanges);
                        break;
                    default:
                        return Messaging.HandleUnexpected(new Exception("Unrecognized case."), "evStep", evStep);

                }
            }
            catch (Exception e)
            {
                Log.Exception(e, "evStep", evStep);
                throw;
            }

            return ReturnCode.Success;
        }

        /// <summary>
        /// Initializes the step only if it lies beyond emMaxStep, then raises emMaxStep to it, so
        /// returning to a shown step keeps its entries; then shows title and content. The step's
        /// initialization result is not checked.
        /// </summary>
        private ReturnCode zzShowStep(efmdStep evStep)
        {
            Log.Trace("emMaxStep", emMaxStep);

            if (evStep > emMaxStep)
            {
                zzInitStep(evStep);
                emMaxStep = evStep;
            }

            zzShowStepStandardTasks(evStep);
            zzShowStep_AfterShown(evStep);

            Log.Trace("Done");

            return ReturnCode.Success;
        }

        private void zzShowStepStandardTasks(efmdStep evStep)
        {
            zzShowStepTitle(evStep);
            zzShowStepContent(evStep);
        }

        /// <summary>
        /// Only one step control sits in the content cell at a time: the previous one is moved out
        /// before the new one is parented, placed and docked.
        /// </summary>
        private ReturnCode zzShowStepContent(efmdStep evStep)
        {
            zzHideContent();
            Control contentControl = zzGetContentControl(evStep);
            contentControl.Parent = tlpMain;
            tlpMain.SetCellPosition(contentControl, new TableLayoutPanelCellPosition(imcContentCol, imcContentRow));
            contentControl.Dock = System.Windows.Forms.DockStyle.Fill;
            contentControl.Visible = true;
            contentControl.Focus();

            return Log.Trace("New content control shown");
        }

        private void zzHideContent()
        {
            Control prevContent = tlpMain.GetControlFromPosition(imcContentCol, imcContentRow);
            if (prevContent == null)
            {
                return;
            }

            // Moving the old control back onto the form, undocked and hidden, empties the content
            // cell while keeping the control and its entries alive.
            prevContent.Parent = this;
            prevContent.Dock = DockStyle.None;
            prevContent.Visible = false;

            Log.Trace("Removed previous content control");
        }

        private Control zzGetContentControl(efmdStep evStep)
        {
            switch (evStep)
            {
                case efmdStep.eTypeOfImport:
                    return ucImportType1;
                case efmdStep.eTypeOfData:
                    return ucRecordType1;
                case efmdStep.eParentRecord:
                    return ucParentRecord1;
                case efmdStep.eCustomLayout:
                    return ucCustomLayout1;
                case efmdStep.eColumns:
                    return ucColumns1;
                case efmdStep.eValues:
                    return ucValues1;
                default:
                    throw new UnrecognizedIdentifierException(evStep.ToString());
            }
        }

        private ReturnCode zzShowStepTitle(efmdStep evStep)
        {
            string sTitle;
            string sDescription;
            switch (evStep)
            {
                case efmdStep.eTypeOfImport:
                    sTitle = "Type of Import";
                    sDescription = "Identify the type of information you would like to import.";
                    break;
                case efmdStep.eTypeOfData:
                    sTitle = "Type of Data";
                    sDescription = "Identify the type of record you are creating an import function for.";
                    break;
                case efmdStep.eParentRecord:
                    sTitle = "Parent Record";
                    sDescription = "Identify the source of the import function for the parent record.";
                    break;
                case efmdStep.eCustomLayout:
                    sTitle = "Custom Layout";
                    sDescription = "Select the custom layout to be used with this import.";
                    break;
                case efmdStep.eColumns:
                    sTitle = "Columns";
                    sDescription = "Select the columns that you would like to place data in.";
                    break;
                case efmdStep.eValues:
                    sTitle = "Values";
                    sDescription = "Supply values or cell references for the columns you have selected.";
                    break;
                default:
                    return Messaging.HandleUnexpected(new Exception("Unrecognized case."), "evStep", evStep);
            }

            ucTitleArea1.UpdateTitle(sTitle, sDescription);
            return ReturnCode.Success;
        }

        /// <summary>
        /// Showing the parent step reruns the parent change handler, so reachable steps match a
        /// parent cell that the control already holds from its initialization or an earlier visit.
        /// </summary>
        private ReturnCode zzShowStep_AfterShown(efmdStep evStep)
        {
            if (evStep == efmdStep.eParentRecord)
            {
                ucParentRecord1_Change(null, EventArgs.Empty);
            }

            return ReturnCode.Success;
        }

        #endregion

        #region Validation

        /// <summary>
        /// Moving back is never blocked. Forward moves validate the step being left; only the
        /// import-type and data-type checks get newStep by ref, and the import-type check may
        /// redirect it.
        /// </summary>
        private ReturnCode zzValidateCurrentStep(ref efmdStep newStep)
        {
            efmdStep currentStep = ucNav1.CurrentStep;
            if (newStep < currentStep)
            {
                return Log.Trace("Skipping validation while navigating backwards", "currentStep", currentStep, "newStep", newStep);
            }

            Log.Trace(currentStep, "newStep", newStep);
            switch (currentStep)
            {
                case efmdStep.eTypeOfImport:
                    return zzValidateTypeOfImport(ref newStep);
                case efmdStep.eTypeOfData:
                    return zzValidateTypeOfData(ref newStep);
                case efmdStep.eParentRecord:
                    return zzValidateParentRecord();
                case efmdStep.eCustomLayout:
                    return zzValidateCustomLayout();
                case efmdStep.eColumns:
                    return zzValidateColumns();
                case efmdStep.eValues:
                    return zzValidateValues();
                default:
                    return Messaging.HandleUnexpected(new UnrecognizedIdentifierException(currentStep.ToString()), "newStep", newStep);
            }
        }

        /// <summary>
        /// A missing selection blocks the move; an unlicensed type only shows a warning and is
        /// accepted. The change check runs before the type is committed because it compares against
        /// the previous omSelectedImportType.
        /// </summary>
        private ReturnCode zzValidateTypeOfImport(ref efmdStep erNextStep)
        {
            ImportType ovType = ucImportType1.SelectedImportType();
            if (ovType == null)
            {
                Messaging.AuditMessage("You must select the type of import.");
                ucImportType1.Focus();
                return ReturnCode.Warning;
            }

            if (zzValidateTypeOfImport_WarnOnChange(ref erNextStep, ovType) != ReturnCode.Success)
            {
                return ReturnCode.Warning;
            }

            if (ovType.IsLicensed == false)
            {
                Messaging.AuditMessage("Warning: The import type you have selected is not licensed on this computer. You can continue to create the import function, but it will only work on machines where the import type has been licensed.");
            }

            omSelectedImportType = ovType;
            cPreferences.LastImportFormat = omSelectedImportType.Key;

            return ReturnCode.Success;
        }

        /// <summary>
        /// The first choice or an unchanged one passes. A change asks for confirmation only if
        /// steps beyond the data step were initialized; then it resets reachable steps, sends the
        /// user to the data step, lowers emMaxStep so that step reloads for the new import type,
        /// and clears the committed record type.
        /// </summary>
        private ReturnCode zzValidateTypeOfImport_WarnOnChange(ref efmdStep erNextStep, ImportType ovType)
        {
            if (omSelectedImportType == ovType || omSelectedImportType == null)
            {
                return ReturnCode.Success;
            }
            else
            {
                if (emMaxStep > efmdStep.eTypeOfData)
                {
                    if (!ConfirmDiscardSelections("import type"))
                    {
                        return ReturnCode.Warning;
                    }
                }

                ucNav1.ValidSteps = efmdStep.eTypeOfImport | efmdStep.eTypeOfData;//Unselect the other steps here
                erNextStep = efmdStep.eTypeOfData;
                emMaxStep = efmdStep.eTypeOfImport;
                omSelectedRecordType = null;
                return ReturnCode.Success;
            }
        }

        /// <summary>
        /// A changed record type asks for confirmation only if steps beyond the parent step were
        /// initialized; lowering emMaxStep to the data step makes every later step reload for the
        /// new type.
        /// </summary>
        private ReturnCode zzValidateTypeOfData(ref efmdStep erNextStep)
        {
            cRecordType recordType = ucRecordType1.SelectedRecordType;
            if (recordType == null)
            {
                Messaging.AuditMessage("You must select a record type.");
                ucRecordType1.Focus();
                return ReturnCode.Warning;
            }

            if (omSelectedRecordType != null && omSelectedRecordType != recordType)
            {
                if (emMaxStep > efmdStep.eParentRecord)
                {
                    if (!ConfirmDiscardSelections("record type"))
                    {
                        return ReturnCode.Warning;
                    }
                }

                emMaxStep = efmdStep.eTypeOfData;
            }

            omSelectedRecordType = recordType;
            return ReturnCode.Success;
        }

        /// <summary>
        /// The parent cell must be set, must not overlap the destination, and must hold an import
        /// function whose type is allowed for this record type. A non-empty sFullFormula from
        /// GetFormat is treated as a failure and its text is shown to the user as is.
        /// </summary>
        private ReturnCode zzValidateParentRecord()
        {
            string sParentCell = ucParentRecord1.ParentRecord;
            if (string.IsNullOrEmpty(sParentCell))
            {
                Messaging.AuditMessage("A parent record is required.");
                return ReturnCode.Warning;
            }

            if (omWiz.CellReferencesIntersect(smDestinationCell, sParentCell))
            {
                Messaging.AuditMessage(sParentCell.Quote("\"") + " is already being used as the destination for the new OCImport function.");
                return ReturnCode.Warning;
            }

            string sParentType = string.Empty;
            string sFullFormula = string.Empty;
            omWiz.GetFormat(sParentCell, ref sParentType, ref sFullFormula);
            if (!string.IsNullOrEmpty(sFullFormula))
            {
                Messaging.AuditMessage(sFullFormula);
                return ReturnCode.Warning;
            }

            if (omSelectedRecordType.ValidParentTypes.ContainsKey(sParentType))
            {
                return ReturnCode.Success;
            }

            // The list uses a paragraph break as delimiter, and the leading break that
            // zzParentTypeList adds puts the first type on its own paragraph after the colon.
            Messaging.AuditMessage(omSelectedRecordType.Title.AnA().UCaseFirst() + " record must refer to a TSImport function for one of the following import types:" + zzParentTypeList(omSelectedRecordType.ValidParentTypes, Str.NewParagraph));
            return ReturnCode.Warning;
        }

        private ReturnCode zzValidateCustomLayout()
        {
            CustomLayout layout = ucCustomLayout1.SelectedLayout();
            if (layout == null)
            {
                Messaging.AuditMessage("You must select a layout.");
                ucCustomLayout1.Focus();
                return ReturnCode.Warning;
            }

            // Changing the layout asks for confirmation only when the values step was initialized;
            // emMaxStep drops to the layout step so columns and values reload for the new layout.
            if (omSelectedLayout != null && omSelectedLayout != layout)
            {
                if (emMaxStep >= efmdStep.eValues)
                {
                    if (!ConfirmDiscardSelections("layout", "any values you assigned to columns that do not apply to the new layout will be discarded"))
                    {
                        return ReturnCode.Warning;
                    }
                }

                emMaxStep = efmdStep.eCustomLayout;
            }

            omSelectedLayout = layout;
            return ReturnCode.Success;
        }

        private bool ConfirmDiscardSelections(string item)
        {
            return ConfirmDiscardSelections(item, "selections you made in subsequent steps will be discarded");
        }

        private bool ConfirmDiscardSelections(string item, string consequence)
        {
            return Messaging.IsConfirmed("If you change the " + item + ", then " + consequence + "." + Str.NewParagraph + "Are you sure you want to change your selection?");
        }

        private ReturnCode zzValidateColumns()
        {
            if (ucColumns1.SelectedColumns().Count < 1)
            {
                Messaging.AuditMessage("You must select at least one column.");
                ucColumns1.Focus();
                return ReturnCode.Warning;
            }

            return ReturnCode.Success;
        }

        /// <summary>
        /// With an entry grid only the destination cell is checked. Otherwise each row of the
        /// column-values array is one column, with [i, 1] its value, [i, 2] its cell-reference flag
        /// and [i, 3] its caption; the first failing row stops the check.
        /// </summary>
        private ReturnCode zzValidateValues()
        {
            if (ucValues1.CreateEntryGrid)
            {
                return zzValidateValues_EntryGridTarget();
            }

            string[,] columnValues = ucValues1.ColumnValues;
            for (int rowIndex = 0; rowIndex < columnValues.GetLength(0); rowIndex++)
            {
                if (zzValidateValue(columnValues[rowIndex, 2].ToBool(), columnValues[rowIndex, 1], columnValues[rowIndex, 3]) != ReturnCode.Success)
                {
                    return ReturnCode.Warning;
                }
            }

            return ReturnCode.Success;
        }

        /// <summary>
        /// Literal values always pass. A cell reference must be non-empty and must not overlap the
        /// destination; on failure the wizard switches to the values step so the message appears
        /// with the offending column in view.
        /// </summary>
        private ReturnCode zzValidateValue(bool bvIsReference, string svValue, string svCaption)
        {
            if (!bvIsReference)
            {
                return ReturnCode.Success;
            }

            string sMessage;
            if (string.IsNullOrEmpty(svValue))
            {
                sMessage = "You must supply a value for the " + svCaption.Quote("\"") + " column or uncheck the Cell Reference box.";
            }
            else if (omWiz.CellReferencesIntersect(smDestinationCell, svValue))
            {
                sMessage = "The cell reference specified for " + svCaption.Quote("\"") + " is already being used as the destination for the new OCImport function.";
            }
            else
            {
                return ReturnCode.Success;
            }

            if (ucNav1.CurrentStep != efmdStep.eValues)
            {
                ucNav1.CurrentStep = efmdStep.eValues;
            }

            Messaging.AuditMessage(sMessage);
            return ReturnCode.Warning;
        }

        /// <summary>
        /// Loops until the destination is accepted. If the check itself fails the user may go on
        /// anyway; an empty target cell passes; an occupied one lets the user pick another cell,
        /// which replaces smDestinationCell and is checked again. Declining or a failed pick gives
        /// Cancel, which keeps the dialog open through cmdFinish_Click.
        /// </summary>
        private ReturnCode zzValidateValues_EntryGridTarget()
        {
            do
            {
                string sCurrCellValue = string.Empty;
                if (omWiz.CheckEntryGridTarget(smDestinationCell, ref sCurrCellValue) != ReturnCode.Success)
                {
                    if (Messaging.IsConfirmed("Unable to verify that the destination cell for the entry grid is empty. Are you sure you want to continue?") == true)
                    {
                        // A pick in an earlier round set bmReShowForm; clearing it stops
                        // zzShowFormHideable from reopening the form after Finish closes it.
                        bmReShowForm = false;
                        return ReturnCode.Success;
                    }

                    return ReturnCode.Cancel;
                }

                if (string.IsNullOrEmpty(sCurrCellValue))
                {
                    bmReShowForm = false;
                    return ReturnCode.Success;
                }

                if (!Messaging.IsConfirmed("There is already " + sCurrCellValue.AnA() + " in the destination cell. Would you like to select a different location for the entry grid?"))
                {
                    return ReturnCode.Cancel;
                }
            }
            while (zzWizSelectCell(ref smDestinationCell, "Select the cell where you want to place the entry grid.") == ReturnCode.Success);

            return ReturnCode.Cancel;
        }

        #endregion

        #region Event Handling

        /// <summary>
        /// Wires step-control events to the handlers above; the designer wires only the buttons and
        /// form events.
        /// </summary>
        private void zzSubscribeToControlEvents()
        {
            ucNav1.AfterNavigate += ucNav1_AfterNavigate;
            ucNav1.BeforeNavigate += ucNav1_BeforeNavigate;
            ucImportType1.DoubleClick += ucImportType1_DoubleClick;
            ucImportType1.SelectionChanged += ucImportType1_SelectionChanged;
            ucParentRecord1.Change += ucParentRecord1_Change;
            ucParentRecord1.SelectCell += ucParentRecord1_SelectCell;
            ucRecordType1.DoubleClick += ucRecordType1_DoubleClick;
            ucRecordType1.SelectionChanged += ucRecordType1_SelectionChanged;
            ucColumns1.SelectedChanged += ucColumns1_SelectedChanged;
            ucCustomLayout1.DoubleClick += ucCustomLayout1_DoubleClick;
            ucCustomLayout1.SelectedChanged += ucCustomLayout1_SelectedChanged;
            ucValues1.SelectCell += ucValues1_SelectCell;
            ucValues1.ValidateCellReference += ucValues1_ValidateCellReference;
        }

        /// <summary>
        /// The prompt is replaced with the list of parent types valid for the committed record
        /// type.
        /// </summary>
        private void ucParentRecord1_SelectCell(object sender, PromptForCellAddressEventArgs e)
        {
            e.Prompt = zzParentSelectorLabel();
            PromptForCellAddress(e);
        }

        private void ucValues1_SelectCell(object sender, PromptForCellAddressEventArgs e)
        {
            PromptForCellAddress(e);
        }

        /// <summary>
        /// The pick starts from the current address, and the address is written back whatever the
        /// return code is.
        /// </summary>
        private ReturnCode zzWizSelectCell(ref string srAddress, string svPromptText)
        {
            PromptForCellAddressEventArgs nvArgs = new PromptForCellAddressEventArgs()
            {
                Address = srAddress,
                Prompt = svPromptText
            };

            PromptForCellAddress(nvArgs);
            srAddress = nvArgs.Address;
            return nvArgs.ReturnCode;
        }

        /// <summary>
        /// The form is hidden so the workbook can be used while a cell is picked; with bmReShowForm
        /// set, zzShowFormHideable shows it again once ShowDialog returns. Exceptions become the
        /// return code that Log.Exception produces, stored on the event args.
        /// </summary>
        private void PromptForCellAddress(PromptForCellAddressEventArgs e)
        {
            try
            {
                bmReShowForm = true;
                Hide();

                e.Workbook = mWorkbook;
                e.ReturnCode = cXLRangeSelector.SelectSingleCell(e);
            }
            catch (Exception ex)
            {
                e.ReturnCode = Log.Exception(ex, "Address", e.Address);
            }
        }

        private void ucValues1_ValidateCellReference(object sender, ValidateCellAddressEventArgs e)
        {
            // The check of the cell address is left entirely to the ImportFormulaWizard object.
            e.IsValid = omWiz.IsValidCellReference(e.CellAddress);
        }

        #endregion
    }
}

using System;
using System.Diagnostics;
using System.Windows.Forms;
using System.IO;
using Microsoft.VisualBasic;
using Lorrorio.Core.Utility;
using Lorrorio.Core;
using Lorrorio.CoreUI;
using System.Xml;

namespace Lorrorio.OC.Import.Wizard
{
	internal partial class frmWiz
	{
		public frmWiz()
		{
			// Handlers are attached before InitializeComponent. Events raised during designer
			// setup therefore reach them.
			Activated += new System.EventHandler(frmWiz_Activated);
			FormClosing += new System.Windows.Forms.FormClosingEventHandler(frmWiz_FormClosing);
			Load += new System.EventHandler(frmWiz_Load);
			InitializeComponent();
		}
	
		#region Variables
		/// <summary>
		/// Cell of TableLayoutPanel1 that holds the current step's control. It is the same row as
		/// uiNav1 (column 1, row 2) and two columns to its right, past the 8px spacer.
		/// </summary>
		private const int imcContentCol = 3; // Column that will contain the actual dialog.
		private const int imcContentRow = 2; // Row that will contain the actual dialog.

		private string smFileFormatsDir;
		private efdFileFormat emEnabledFormats;
		private ImportFormulaWizard omWiz;
		private string smDestinationCell;
		private string[] smaNamedRanges;
		private cFileDef omSelectedImportType;
		private cRecordType omSelectedRecordType;
		private cLayout omSelectedLayout;
		private XmlElement omCustomLayouts;
		private bool bmReShowForm;
		private bool bmClosingViaFinishClick;
		private uiNav.efmdStep emMaxStep;

		private ReturnCode emReturnCode;
		#endregion

		#region Public
		/// <param name="sraColumnValues">Two-dimmention array, where the first dimension is the optionally included columns, the second dimension is Export Caption [0], Value/Label [1], IsCellReference [2], and the control Text field [3]</param>
		/// <remarks>Returns ReturnCode.Ok if successful or ReturnCode.No if the user cancels the operation.</remarks>
		public int ShowForm(ImportFormulaWizard ovWiz, string svFileFormatsDir, int evEnabledFormats, string[] svaNamedRanges, ref string srDestinationCell, ref string srFileDefinition, ref string srParent, ref string srRowType, ref string srRowKey, ref string[,] sraColumnValues, ref bool brCreateEntryGrid)
		{
			Log.Trace("svFileFormatsDir", svFileFormatsDir, "evEnabledFormats", evEnabledFormats, "svaNamedRanges", svaNamedRanges, "srDestinationCell", srDestinationCell, "srParent", srParent, "srRowType", srRowType, "srRowKey", srRowKey, "sraColumnValues", sraColumnValues, "brCreateEntryGrid", brCreateEntryGrid);

			omWiz = ovWiz;
			smFileFormatsDir = svFileFormatsDir;
			emEnabledFormats = (efdFileFormat)evEnabledFormats;
			smaNamedRanges = svaNamedRanges;
			
			smDestinationCell = srDestinationCell;
			omCustomLayouts = zzGetCustomLayouts(svFileFormatsDir);

			zzInitUI();
			// Blocks until the wizard is finished or cancelled, including any hidden intervals
			// spent picking cells.
			zzShowFormHideable();

			// Convert and return the values.
			if (emReturnCode == ReturnCode.Ok)
			{
				// The ref arguments are updated only when the user finished, so a cancel leaves
				// the caller's values untouched.
				zzGetReturnValues(ref srDestinationCell, ref srFileDefinition, ref srParent, ref srRowType, ref srRowKey, ref sraColumnValues, ref brCreateEntryGrid);				
			}

			return (int)emReturnCode;
		}
		#endregion

		#region Private: ShowForm
		private string zzParent()
		{
			var sReturn = uiParentRecord1.ParentRecord;

			if (String.IsNullOrEmpty(sReturn))
			{
				// An empty parent is passed as the literal "", so the formula argument is never
				// blank.
				sReturn = "\"\"";
			}

			return sReturn;
		}

		private string zzParentTypeList(Collection nvValidParentTypes, string svDelimiter)
		{
			var sReturn = "";

			foreach (string sTypeID in nvValidParentTypes)
			{
				sReturn = sReturn + svDelimiter + sTypeID;
			}

			return sReturn;
		}

		private string zzRowKey(string svDestinationCell, ref string[,] sraColumnValues)
		{
			string sReturn;
			var sRowKeyCell = "$" + cCellRef.GetColumnLetter(svDestinationCell);

			// Calculate the upper left corner of the key cell.
			if (uiValues1.CreateEntryGrid)
			{
				// If we're writing an entry grid, then that means that the function cell will the same row
				// as the column headings, and our keys should be in the row after that.
				sRowKeyCell = sRowKeyCell + (cCellRef.GetRowNumber(svDestinationCell) + 1);
			}
			else
			{
				// Otherwise, the function will start in the key cell's row.
				sRowKeyCell = sRowKeyCell + cCellRef.GetRowNumber(svDestinationCell);
			}

			// Get the parameters for TSKeyStr.
			var sRowKeyParams = zzRowKeyStrList(uiValues1.CreateEntryGrid, sRowKeyCell, ref sraColumnValues);
			if (String.IsNullOrEmpty(sRowKeyParams))
			{
				// Same rule as the parent: no key becomes the literal "" in the formula.
				sReturn = "\"\"";
			}
			else
			{
				sReturn = "TSKeyStr(" + sRowKeyParams + ")";
			}

			return sReturn;
		}

		/// <summary>
		/// Returns a string containing a list of comma-separated values or cell references that will be plugged into the TSKey function.
		/// </summary>
		/// <param name="svRowKeyCell">The cell reference of the upper left hand cell for the row key.</param>
		private string zzRowKeyStrList(bool bvCreateEntryGrid, string svRowKeyCell, ref string[,] sraColumnValues)
		{
			try
			{
				var iStartRow = cCellRef.GetColumnNumber(svRowKeyCell);
				var iStartCol = cCellRef.GetRowNumber(svRowKeyCell);
				var nvColumns = omSelectedRecordType.Keys;
				if (nvColumns.Count < 1)
				{
					return "";
				}

				// Go through the keys in order, and pull out the parameters.
				var sParamList = "";

				foreach (cColumnDef o in nvColumns)
				{
					// if a key is missing, then we have to exit.
					if (!o.IsSelected)
					{
						// TSKeyStr is built only when every key column is selected. One unselected
						// key drops the whole row key.
						return "";
					}

					string sParam;
					if (bvCreateEntryGrid)
					{
						// if it's an entry grid, then the param list should be a set of cell references.
						sParam = zzRowKeyStrGrid(iStartRow, iStartCol, o, ref sraColumnValues);
					}
					else
					{
						// if it's not an entry grid, then the param list is a set of the literals and cell references from the value screen.
						sParam = zzRowKeyStrValue(o);
					}

					sParamList = sParamList + "," + sParam;
				}

				// the first result will be ,<param> so it should be trimmed off.
				return Strings.Mid(sParamList, 2);
			}
			catch
			{
				// Any throw lands here and yields "". That includes an empty key value or a key
				// column missing from the grid, and zzRowKey then emits "\"\"" instead of a
				// TSKeyStr call.
				return "";
			}
		}

		private string zzRowKeyStrValue(cColumnDef ovCol)
		{
			if (String.IsNullOrEmpty(ovCol.Value))
			{
				throw new Exception("Empty column value; TSKeyStr cannot be used.");
			}

			string sReturn;
			if (ovCol.IsCellRef)
			{
				// No quotes for a cell reference.
				sReturn = ovCol.Value;
			}
			else
			{
				// Otherwise these always need to be in quotes.
				sReturn = Str.Quote(ovCol.Value);
			}

			return sReturn;
		}

		private string zzRowKeyStrGrid(int ivStartCol, int ivRow, cColumnDef ovCol, ref string[,] sraColumnValues)
		{
			// Find the key column's position in the grid.
			var iCount = sraColumnValues.GetLength(0);
			for (var i = 0; i <= iCount - 1; i++)
			{
				// Matches on the export caption held in slot 0 of the second dimension.
				if (sraColumnValues[i, 0] == ovCol.Name)
				{
					// The key cell sits in the grid column at the same offset as the key's index
					// in sraColumnValues. For example, a start column of 2 and i = 1 give column
					// 3's letter on row ivRow.
					return "$" + cCellRef.GetColumnLetter(ivStartCol + i) + ivRow;
				}
			}

			throw new Exception("Key column " + Str.Quote(ovCol.Name) + " not found in grid columns array.");
		}

		private string zzRowType()
		{
			var sReturn = omSelectedRecordType.ID;
			// When the custom layout step is active, the row type becomes "<record type
			// ID>_<layout name>".
			if ((uiNav1.ValidSteps & uiNav.efmdStep.eCustomLayout) == uiNav.efmdStep.eCustomLayout)
			{
				sReturn += "_" + uiCustomLayout1.SelectedLayout().Name;
			}

			return sReturn;
		}

		private void zzShowFormHideable()
		{
			try
			{
				// Keep showing the form as many times as needed.
				do
				{
					bmReShowForm = false;
					// Returns when the form closes or is hidden for cell selection. bmReShowForm
					// decides which of the two happened.
					ShowDialog();
				}
				while (bmReShowForm);
			}
			catch (Exception ex)
			{
				Log.Exception(ex, "bmReShowForm", bmReShowForm);
			}
		}

		private XmlElement zzGetCustomLayouts(string svFileFormatsDir)
		{
			// Load custom layouts, if any.
			var customLayoutFileName = Path.Combine(svFileFormatsDir, "custom.xml");
			if (!File.Exists(customLayoutFileName))
			{
				return null;
			}
			
			try
			{
				var x = new XmlDocument();
				// With no resolver, the XML loader does not fetch external resources while reading
				// the file.
				x.XmlResolver = null;
				x.Load(customLayoutFileName);

				// Returns null when the file has no CustomViews root element. A missing file or a
				// load failure also yields null.
				return (XmlElement)x.SelectSingleNode("CustomViews");
			}
			catch (Exception ex)
			{
				Messaging.HandleUnexpected(ex, "Unable to load the custom views defined in " + Str.Quote(customLayoutFileName) + ".");
				return null;
			}
		}

		private string zzParentSelectorLabel()
		{
			var sTypes = zzParentTypeList(omSelectedRecordType.ValidParentTypes, " or ");
			// Strings.Mid is 1-based, so starting at 5 drops the leading " or " (4 characters).
			// For example, parent types X and Y give " or X or Y", which becomes "X or Y".
			sTypes = Strings.Mid(sTypes, 5);

			return "Please select the cell containing the parent " + sTypes + ".";
		}

		private void zzInitUI()
		{
			emMaxStep = 0;

			// Hide all of the step controls until they are shown.
			uiImportType1.Visible = false;
			uiRecordType1.Visible = false;
			uiParentRecord1.Visible = false;
			uiCustomLayout1.Visible = false;
			uiColumns1.Visible = false;
			uiValues1.Visible = false;

			uiNav1.Initialize(uiNav.efmdStep.eTypeOfImport, uiNav.efmdStep.eTypeOfImport | uiNav.efmdStep.eTypeOfData);
			zzShowStep(uiNav.efmdStep.eTypeOfImport);
			zzSetButtonStates();
		}
		#endregion

		#region Control and Navigation

		#region Events
		private void uiNav1_AfterNavigate()
		{
			zzSetButtonStates();
		}
		private void uiNav1_BeforeNavigate(ref uiNav.efmdStep erStep, ref bool brCancel)
		{
			// Validate the step they're leaving.
			if (zzValidateCurrentStep(ref erStep) != ReturnCode.Ok)
			{
				brCancel = true;
				return;
			}

			// Cancel if they're trying to move beyond a valid step.
			if ((~uiNav1.ValidSteps & erStep) != 0)
			{
				// This prevents the redimming of the control.
				brCancel = true;
				return;
			}

			// Proceed to the new step.
			zzShowStep(erStep);
		}

		private void cmdBack_Click(object sender, EventArgs e)
		{
			zzGoBack();
		}

		private void cmdNext_Click(object sender, EventArgs e)
		{
			zzGoForward();
		}
		private void uiImportType_DoubleClick(object sender, EventArgs e)
		{
			zzGoForward();
		}

		private void uiImportType1_SelectionChanged()
		{
			// Selecting a different import type than the committed one collapses navigation to the
			// first two steps. A null committed type (first pass) leaves it as is.
			if (omSelectedImportType != null && object.ReferenceEquals(omSelectedImportType, uiImportType1.SelectedImportType()) == false)
			{
				uiNav1.ValidSteps = uiNav.efmdStep.eTypeOfImport | uiNav.efmdStep.eTypeOfData;
			}
		}

		private void uiParentRecord1_Change()
		{
			if (String.IsNullOrEmpty(uiParentRecord1.ParentRecord))
			{
				// Without a parent, Columns and Values cannot be reached.
				uiNav1.ValidSteps = uiNav1.ValidSteps & ~(uiNav.efmdStep.eValues | uiNav.efmdStep.eColumns);
			}
			else
			{
				uiNav.efmdStep ErStep = 0;
				if (omSelectedRecordType.HasCustomLayouts)
				{
					ErStep = uiNav.efmdStep.eCustomLayout;
				}
				else
				{
					ErStep = uiNav.efmdStep.eColumns;
				}

				// Keeps Columns and Values reachable if the user had already gone that far before
				// editing the parent.
				if (emMaxStep >= uiNav.efmdStep.eColumns)
				{
					ErStep |= uiNav.efmdStep.eColumns;
				}
				if (emMaxStep >= uiNav.efmdStep.eValues)
				{
					ErStep |= uiNav.efmdStep.eValues;
				}

				uiNav1.ValidSteps = uiNav1.ValidSteps | ErStep;
			}
		}
		private void uiRecordType1_DoubleClick(object sender, EventArgs e)
		{
			zzGoForward();
		}

		private void uiRecordType1_SelectionChanged()
		{
			cRecordType o = uiRecordType1.SelectedRecordType;
			if (o == null)
			{
				uiNav1.ValidSteps = uiNav.efmdStep.eTypeOfImport | uiNav.efmdStep.eTypeOfData;
				return;
			}

			if (object.ReferenceEquals(omSelectedRecordType, o))
			{
				// Reselecting the committed record type restores the steps already reached for it.
				// A different type starts over from its first applicable step.
				uiNav1.ValidSteps = zzGetValidStepsCurrentRecordType();
				return;
			}

			uiNav1.ValidSteps = zzGetValidStepsNewRecordType(o);
		}

		private void uiColumns1_SelectedChanged()
		{
			// Any column change sets the furthest step back to Columns. The Values step is then
			// rebuilt from the current selection when it is next shown.
			emMaxStep = uiNav.efmdStep.eColumns;
			if (uiColumns1.SelectedColumns().Count > 0)
			{
				uiNav1.ValidSteps = uiNav1.ValidSteps | uiNav.efmdStep.eValues;
			}
			else
			{
				uiNav1.ValidSteps = uiNav1.ValidSteps & ~uiNav.efmdStep.eValues;
			}
		}

		private void uiCustomLayout1_DoubleClick(object sender, EventArgs e)
		{
			zzGoForward();
		}
		private void uiCustomLayout1_SelectedChanged()
		{
			if (uiCustomLayout1.SelectedLayout() == null)
			{
				uiNav1.ValidSteps = uiNav1.ValidSteps & ~uiNav.efmdStep.eColumns;
			}
			else
			{
				uiNav1.ValidSteps = uiNav1.ValidSteps | uiNav.efmdStep.eColumns;
			}
		}
		#endregion

		#region Private

		private uiNav.efmdStep zzGetValidStepsCurrentRecordType()
		{
			uiNav.efmdStep ErReturn = uiNav1.ValidSteps;

			// Set up the steps that apply to all record types.
			if (omSelectedRecordType.HasParent)
			{
				ErReturn |= uiNav.efmdStep.eParentRecord;
			}
			else
			{
				ErReturn &= ~uiNav.efmdStep.eParentRecord;
			}

			if (omSelectedRecordType.HasCustomLayouts)
			{
				// Custom Layout is reachable once past Type of Data, or at once when there is no
				// parent step in front of it.
				if (emMaxStep > uiNav.efmdStep.eTypeOfData | omSelectedRecordType.HasParent == false)
				{
					ErReturn |= uiNav.efmdStep.eCustomLayout;
				}
				else
				{
					ErReturn &= ~uiNav.efmdStep.eCustomLayout;
				}
			}

			if (emMaxStep >= uiNav.efmdStep.eColumns)
			{
				ErReturn |= uiNav.efmdStep.eValues;
			}
			else
			{
				ErReturn &= ~uiNav.efmdStep.eValues;
			}

			// Columns requires that the step before it (Custom Layout, Parent Record, or nothing)
			// has been reached.
			if (emMaxStep >= uiNav.efmdStep.eCustomLayout)
			{
				ErReturn |= uiNav.efmdStep.eColumns;
			}
			else if (emMaxStep >= uiNav.efmdStep.eParentRecord && omSelectedRecordType.HasCustomLayouts == false)
			{
				ErReturn |= uiNav.efmdStep.eColumns;
			}
			else if (omSelectedRecordType.HasParent == false & omSelectedRecordType.HasCustomLayouts == false)
			{
				ErReturn |= uiNav.efmdStep.eColumns;
			}
			else
			{
				ErReturn &= ~uiNav.efmdStep.eColumns;
			}

			// Return the value.
			return ErReturn;
		}

		/// <summary>
		/// For a new record type only the first step after Type of Data is enabled: Parent Record,
		/// else Custom Layout, else Columns.
		/// </summary>
		private uiNav.efmdStep zzGetValidStepsNewRecordType(cRecordType ovSelectedRecordType)
		{
			// Set the steps that apply to any record type.
			uiNav.efmdStep ErStep = 0;
			if (ovSelectedRecordType.HasParent)
			{
				ErStep = uiNav.efmdStep.eParentRecord;
			}
			else if (ovSelectedRecordType.HasCustomLayouts)
			{
				ErStep = uiNav.efmdStep.eCustomLayout;
			}
			else
			{
				ErStep = uiNav.efmdStep.eColumns;
			}

			return uiNav.efmdStep.eTypeOfImport | uiNav.efmdStep.eTypeOfData | ErStep;
		}

		private void zzGoBack()
		{
			uiNav.efmdStep ErReturn = 0;

			switch (uiNav1.CurrentStep)
			{
				case uiNav.efmdStep.eTypeOfImport:
					ErReturn = uiNav.efmdStep.eTypeOfImport;
					break;
				case uiNav.efmdStep.eTypeOfData:
					ErReturn = uiNav.efmdStep.eTypeOfImport;
					break;
				case uiNav.efmdStep.eParentRecord:
					ErReturn = uiNav.efmdStep.eTypeOfData;
					break;
				case uiNav.efmdStep.eCustomLayout:
					if (omSelectedRecordType.HasParent)
					{
						ErReturn = uiNav.efmdStep.eParentRecord;
					}
					else
					{
						ErReturn = uiNav.efmdStep.eTypeOfData;
					}
					break;
				case uiNav.efmdStep.eColumns:
					if (omSelectedRecordType.HasCustomLayouts)
					{
						ErReturn = uiNav.efmdStep.eCustomLayout;
					}
					else if (omSelectedRecordType.HasParent)
					{
						ErReturn = uiNav.efmdStep.eParentRecord;
					}
					else
					{
						ErReturn = uiNav.efmdStep.eTypeOfData;
					}
					break;
				case uiNav.efmdStep.eValues:
					ErReturn = uiNav.efmdStep.eColumns;
					break;
			}

			uiNav1.CurrentStep = ErReturn;
			zzAutoRetreat();
		}

		private void zzGoForward()
		{
			// Advance to the next step.
			uiNav.efmdStep ErReturn = 0;

			try
			{
				uiNav.efmdStep ErStep = uiNav1.CurrentStep;

				switch (ErStep)
				{
					case uiNav.efmdStep.eTypeOfImport:
						ErReturn = uiNav.efmdStep.eTypeOfData;
						break;

					case uiNav.efmdStep.eTypeOfData:
						// Assume eColumns
						cRecordType o = uiRecordType1.SelectedRecordType;
						if (o == null)
						{
							ErReturn = uiNav.efmdStep.eColumns;
						}
						else if (o.HasParent)
						{
							ErReturn = uiNav.efmdStep.eParentRecord;
						}
						else if (o.HasCustomLayouts)
						{
							ErReturn = uiNav.efmdStep.eCustomLayout;
						}
						else
						{
							ErReturn = uiNav.efmdStep.eColumns;
						}
						break;

					case uiNav.efmdStep.eParentRecord:
						if (omSelectedRecordType.HasCustomLayouts)
						{
							ErReturn = uiNav.efmdStep.eCustomLayout;
						}
						else
						{
							ErReturn = uiNav.efmdStep.eColumns;
						}
						break;

					case uiNav.efmdStep.eCustomLayout:
						ErReturn = uiNav.efmdStep.eColumns;
						break;

					case uiNav.efmdStep.eColumns:
						ErReturn = uiNav.efmdStep.eValues;
						break;

					case uiNav.efmdStep.eValues:
						// Do nothing.
						break;
				}

				uiNav1.CurrentStep = ErReturn;
			}
			catch (Exception ex)
			{
				Messaging.HandleUnexpected(ex);
			}

			// See if we should autoadvance.
			zzAutoAdvance();
		}

		private void zzAutoAdvance()
		{
			// If we're on the data step, and there's only one data type option, then auto-advance.
			if (uiNav1.CurrentStep == uiNav.efmdStep.eTypeOfData && omSelectedImportType.RecordTypes.Count == 1)
			{
				// RecordTypes is indexed from 1, so this is its only entry.
				uiRecordType1.SelectedRecordType = (cRecordType)omSelectedImportType.RecordTypes[1];
				uiRecordType1_SelectionChanged();
				zzGoForward();
			}
		}

		private void zzAutoRetreat()
		{
			// If we're on the data step, and there's only one data type option, then go back one more step.
			if (uiNav1.CurrentStep == uiNav.efmdStep.eTypeOfData && omSelectedImportType.RecordTypes.Count == 1)
			{
				zzGoBack();
			}
		}

		private void zzSetButtonStates()
		{
			cmdBack.Enabled = uiNav1.CurrentStep > uiNav.efmdStep.eTypeOfImport;
			cmdNext.Enabled = uiNav1.CurrentStep < uiNav.efmdStep.eValues;
			// Finish is enabled as soon as Values is reachable, even from an earlier step. zzSave
			// validates the current step before checking the values.
			cmdFinish.Enabled = (uiNav1.ValidSteps & uiNav.efmdStep.eValues) != 0;

			// Enter presses Finish on the last step and Next elsewhere.
			AcceptButton = (IButtonControl)Interaction.IIf(uiNav1.CurrentStep == uiNav.efmdStep.eValues, cmdFinish, cmdNext);
		} 
		#endregion
		#endregion

		#region Form Events

		private void frmWiz_FormClosing(object sender, FormClosingEventArgs e)
		{
			// Any close that is not a successful Finish reports ReturnCode.No to the caller.
			if (bmClosingViaFinishClick == false)
				// They must have closed via the X.
				emReturnCode = ReturnCode.No;
		}
		private void frmWiz_Load(object sender, EventArgs e)
		{
			TableLayoutPanel1.Dock = DockStyle.Fill;
		}

		private void cmdCancel_Click(object sender, EventArgs e)
		{
			// Don't care if something is valid.  The user asked to cancel.
			emReturnCode = ReturnCode.No;
			Close();
		}
		private void cmdFinish_Click(object sender, EventArgs e)
		{
			if (zzSave() == ReturnCode.Ok)
			{
				emReturnCode = ReturnCode.Ok;
				// Marks this close as a Finish so that FormClosing does not overwrite the Ok
				// return code.
				bmClosingViaFinishClick = true;
				Close();
			}
		}
		#endregion

		#region Other Procedure

		private ReturnCode zzSave()
		{
			// Deal with any uncompleted steps, but kick them out if they're not valid.
			if (uiNav1.CurrentStep != uiNav.efmdStep.eValues)
			{
				uiNav.efmdStep ErStep = uiNav1.CurrentStep;
				// Validation can rewrite the target step, as an import type change does, so the
				// result is written back before the outcome is checked.
				ReturnCode eResult = zzValidateCurrentStep(ref ErStep);
				uiNav1.CurrentStep = ErStep;
				if (eResult != ReturnCode.Ok)
				{
					return ReturnCode.No;
				}
			}

			// Make sure the last step is valid.
			return zzValidateValues();
		}

		private ReturnCode zzInitStep(uiNav.efmdStep evStep)
		{
			switch (evStep)
			{
				case uiNav.efmdStep.eTypeOfImport:
					uiImportType1.Initialize(omWiz, smFileFormatsDir, emEnabledFormats, omCustomLayouts, cPreferences.LastImportFormat);
					break;

				case uiNav.efmdStep.eTypeOfData:
					uiRecordType1.Initialize(omSelectedImportType);
					break;

				case uiNav.efmdStep.eParentRecord:
					uiParentRecord1.Initialize(smDestinationCell, smaNamedRanges, zzParentSelectorLabel());
					break;

				case uiNav.efmdStep.eCustomLayout:
					uiCustomLayout1.Initialize(omSelectedRecordType);
					break;

				case uiNav.efmdStep.eColumns:
					uiColumns1.Initialize(omSelectedRecordType, omSelectedLayout);
					break;

				case uiNav.efmdStep.eValues:
					uiValues1.Initialize(smDestinationCell, omSelectedRecordType, omSelectedLayout, smaNamedRanges);
					break;

				default:
					return Messaging.HandleUnexpected(new Exception("Unrecognized case."), "evStep", evStep);
			}

			return ReturnCode.Ok;
		}

		private ReturnCode zzShowStep(uiNav.efmdStep evStep)
		{
			// If this is the first time they're trying to visit this step, then initialize the UI for it.
			if (evStep > emMaxStep)
			{
				zzInitStep(evStep);
				emMaxStep = evStep;
			}

			// Draw it.
			zzShowStepStandardTasks(evStep);
			zzShowStep_AfterShown(evStep);

			// Return OK.
			return ReturnCode.Ok;
		}

		private void zzShowStepStandardTasks(uiNav.efmdStep evStep)
		{
			// Do the standard tasks required on display of any step.
			zzShowStepTitle(evStep);
			zzShowStepContent(evStep);
		}

		private ReturnCode zzShowStepContent(uiNav.efmdStep evStep)
		{
			// Get the appropriate control.
			Control o = zzGetContentControl(evStep);

			try
			{
				// Pull off the existing.
				Control oCtl = TableLayoutPanel1.GetControlFromPosition(imcContentCol, imcContentRow);
				// The outgoing control is moved back onto the form and hidden, not removed, so its
				// state survives navigation.
				oCtl.Parent = this;
				oCtl.Dock = DockStyle.None;
				oCtl.Visible = false;
			}
			catch
			{
			}

			// Add to the new form.
			o.Parent = TableLayoutPanel1;
			TableLayoutPanel1.SetCellPosition(o, new TableLayoutPanelCellPosition(imcContentCol, imcContentRow));
			o.Dock = DockStyle.Fill;
			o.Visible = true;
			o.Focus();
			
			return ReturnCode.Ok;
		}

		private Control zzGetContentControl(uiNav.efmdStep evStep)
		{
			Control oReturn = null;

			switch (evStep)
			{
				case uiNav.efmdStep.eTypeOfImport:
					oReturn = uiImportType1;
					break;
				case uiNav.efmdStep.eTypeOfData:
					oReturn = uiRecordType1;
					break;
				case uiNav.efmdStep.eParentRecord:
					oReturn = uiParentRecord1;
					break;
				case uiNav.efmdStep.eCustomLayout:
					oReturn = uiCustomLayout1;
					break;
				case uiNav.efmdStep.eColumns:
					oReturn = uiColumns1;
					break;
				case uiNav.efmdStep.eValues:
					oReturn = uiValues1;
					break;
			}

			return oReturn;
		}

		private ReturnCode zzShowStepTitle(uiNav.efmdStep evStep)
		{
			string sTitle, sComment;

			switch (evStep)
			{
				case uiNav.efmdStep.eTypeOfImport:
					sTitle = "Type of Import";
					sComment = "Identify the type of information you would like to import.";
					break;

				case uiNav.efmdStep.eTypeOfData:
					sTitle = "Type of Data";
					sComment = "Identify the type of record you are creating an import function for.";
					break;

				case uiNav.efmdStep.eParentRecord:
					sTitle = "Parent Record";
					sComment = "Identify the source of the import function for the parent record.";
					break;

				case uiNav.efmdStep.eCustomLayout:
					sTitle = "Custom Layout";
					sComment = "Select the custom layout to be used with this import.";
					break;

				case uiNav.efmdStep.eColumns:
					sTitle = "Columns";
					sComment = "Select the columns that you would like to place data in.";
					break;

				case uiNav.efmdStep.eValues:
					sTitle = "Values";
					sComment = "Supply values or cell references for the columns you have selected.";
					break;

				default:
					return Messaging.HandleUnexpected(new Exception("Unrecognized case."), "evStep", evStep);
			}

			UiTitleArea1.UpdateTitle(sTitle, sComment);
			return ReturnCode.Ok;
		}

		private ReturnCode zzShowStep_AfterShown(uiNav.efmdStep evStep)
		{
			switch (evStep)
			{
				case uiNav.efmdStep.eParentRecord:
					// Re-evaluates which steps are reachable from the parent value that the
					// control was given on initialization.
					uiParentRecord1_Change();
					break;
			}

			return ReturnCode.Ok;
		}

		private ReturnCode zzValidateCurrentStep(ref uiNav.efmdStep erNextStep)
		{
			ReturnCode functionReturnValue = default(ReturnCode);
			uiNav.efmdStep currentStep = uiNav1.CurrentStep;
			// Moving backward never validates the step being left. Only forward moves do.
			if (erNextStep < currentStep)
			{
				functionReturnValue = ReturnCode.Ok;
				return functionReturnValue;
			}

			switch (currentStep)
			{
				case uiNav.efmdStep.eTypeOfImport:
					functionReturnValue = zzValidateTypeOfImport(ref erNextStep);

					break;

				case uiNav.efmdStep.eTypeOfData:
					functionReturnValue = zzValidateTypeOfData(ref erNextStep);

					break;

				case uiNav.efmdStep.eParentRecord:
					functionReturnValue = zzValidateParentRecord();

					break;

				case uiNav.efmdStep.eCustomLayout:
					functionReturnValue = zzValidateCustomLayout();

					break;

				case uiNav.efmdStep.eColumns:
					functionReturnValue = zzValidateColumns();

					break;

				case uiNav.efmdStep.eValues:
					functionReturnValue = zzValidateValues();

					break;

				default:
					functionReturnValue = ReturnCode.Ok;

					break;
			}

			return functionReturnValue;
		}

		private ReturnCode zzValidateTypeOfImport(ref uiNav.efmdStep erNextStep)
		{
			cFileDef o = uiImportType1.SelectedImportType();
			if (o == null)
			{
				Messaging.AuditMessage("You must select the type of import.");
				uiImportType1.Focus();
				return (ReturnCode.No | ~ReturnCode.Ok);

			}

			if (zzValidateTypeOfImport_WarnOnChange(ref erNextStep, o) == ReturnCode.Ok)
			{
				if (o.IsLicensed == false)
					Messaging.AuditMessage("Warning: The import type you have selected is not licensed on this computer.  You can continue to create the import function, but it will only work on machines where the import type has been licensed.");

				omSelectedImportType = o;
				cPreferences.LastImportFormat = omSelectedImportType.Title;

				return ReturnCode.Ok;
			}

			else
			{
				return (ReturnCode.No | ~ReturnCode.Ok);
			}
		}

		private ReturnCode zzValidateTypeOfImport_WarnOnChange(ref uiNav.efmdStep erNextStep, cFileDef ovType)
		{
			var o = omSelectedImportType;

			// A null committed type means this is the first pass, so there is nothing to discard.
			if (ReferenceEquals(o, ovType) | o == null)
			{
				// Nothing has changed, or, the return function is trying to actually initialize the control.
				return ReturnCode.Ok;
			}
			else if (emMaxStep > uiNav.efmdStep.eTypeOfData)
			{
				// A confirmation is asked only if steps beyond Type of Data were already visited.
				if (Messaging.AuditMessage("If you change the import type, then the selections you made in subsequent steps will be discarded.\r\n\r\nAre you sure you want to change your selection?", MessageBoxIcon.Question) == DialogResult.No)
				{
					return (ReturnCode.No | ~ReturnCode.Ok);
				}
			}
			// Re-initialize the wizard.
			uiNav1.ValidSteps = uiNav.efmdStep.eTypeOfImport | uiNav.efmdStep.eTypeOfData;
			// After an import type change, navigation goes to Type of Data whatever step was
			// requested.
			erNextStep = uiNav.efmdStep.eTypeOfData;
			// Pulling emMaxStep back makes the record type step and everything after it
			// re-initialize for the new import type.
			emMaxStep = uiNav.efmdStep.eTypeOfImport;
			omSelectedRecordType = null;

			return ReturnCode.Ok;
		}

		private ReturnCode zzValidateTypeOfData(ref uiNav.efmdStep erNextStep)
		{
			cRecordType o = uiRecordType1.SelectedRecordType;
			if (o == null)
			{
				Messaging.AuditMessage("You must select a record type.");
				uiRecordType1.Focus();
				return (ReturnCode.No | ~ReturnCode.Ok);

			}
			else if (omSelectedRecordType != null && !ReferenceEquals(omSelectedRecordType, o))
			{
				// Record type changes ask for confirmation only if steps after Parent Record were
				// already visited.
				if (emMaxStep > uiNav.efmdStep.eParentRecord)
				{
					if (Messaging.AuditMessage("If you change the record type, then the selections you made in subsequent steps will be discarded.\r\n\r\nYou you sure you want to change your selection?", MessageBoxIcon.Question) == DialogResult.No)
					{
						return (ReturnCode.No | ~ReturnCode.Ok);

					}
				}
				// The record type changed, so the steps after Type of Data are rebuilt on their
				// next visit.
				emMaxStep = uiNav.efmdStep.eTypeOfData;
			}

			// Else, they've selected a new record type.
			omSelectedRecordType = o;

			return ReturnCode.Ok;
		}

		private ReturnCode zzValidateParentRecord()
		{
			string sRef;

			// Make sure the cell is filled out.
			sRef = uiParentRecord1.ParentRecord;
			if (String.IsNullOrEmpty(sRef))
			{
				Messaging.AuditMessage("A parent record is required.");
				return (ReturnCode.No | ~ReturnCode.Ok);

			}

			// Make sure the parent's not self referencing
			if (omWiz.CellReferencesIntersect(smDestinationCell, sRef))
			{
				Messaging.AuditMessage(Str.Quote(sRef) + " is already being used as the destination for the new OCImport function.");
				return (ReturnCode.No | ~ReturnCode.Ok);

			}

			// Make sure the parent's an import function.
			string sExpType = "";
			string sError = "";
			omWiz.GetFormat(sRef, ref sExpType, ref sError);
			if (!String.IsNullOrEmpty(sError))
			{
				Messaging.AuditMessage(sError);
				return (ReturnCode.No | ~ReturnCode.Ok);

			}

			// Make sure the parent's one of the right types.
			if (omSelectedRecordType.ValidParentTypes.Contains(sExpType))
			{
				return ReturnCode.Ok;
			}
			else
			{
				Messaging.AuditMessage(Str.UCaseFirst(Str.AnA(omSelectedRecordType.Title)) + " record must refer to a TSImport function for one of the following import types:" + "\r\n" + zzParentTypeList(omSelectedRecordType.ValidParentTypes, "\r\n"));
				return (ReturnCode.No | ~ReturnCode.Ok);

			}
		}

		private ReturnCode zzValidateCustomLayout()
		{
			cLayout o = uiCustomLayout1.SelectedLayout();
			if (o == null)
			{
				Messaging.AuditMessage("You must select a layout.");
				uiCustomLayout1.Focus();
				return (ReturnCode.No | ~ReturnCode.Ok);

			}

			// If they've already reached the columns step and now pick a different layout, the later steps are rebuilt; past the values step, confirm the change first.
			if (omSelectedLayout != null && !ReferenceEquals(omSelectedLayout, o) && emMaxStep >= uiNav.efmdStep.eColumns)
			{
				if (emMaxStep >= uiNav.efmdStep.eValues && Messaging.AuditMessage("If you select a different layout, then any values you assigned to columns that do not apply to the new layout will be discarded.\r\n\r\nYou you sure you want to change your selection?", MessageBoxIcon.Question) == DialogResult.No)
				{
					return (ReturnCode.No | ~ReturnCode.Ok);

				}
				// Columns and Values will be re-initialized against the new layout.
				emMaxStep = uiNav.efmdStep.eCustomLayout;
			}

			omSelectedLayout = o;
			return ReturnCode.Ok;
		}

		private ReturnCode zzValidateColumns()
		{
			if (uiColumns1.SelectedColumns().Count < 1)
			{
				Messaging.AuditMessage("You must select at least one column.");
				uiColumns1.Focus();
				return (ReturnCode.No | ~ReturnCode.Ok);

			}

			return ReturnCode.Ok;
		}

		private ReturnCode zzValidateValues()
		{
			if (uiValues1.CreateEntryGrid)
			{
				// Make sure we can actually write the function + ONLY if we're going to enter a grid!
				return zzValidateValues_EntryGridTarget();
			}
			else
			{
				var controlValues = uiValues1.ColumnValues;
				var upper = controlValues.GetLength(0) - 1;
				for (var i = 0; i <= upper; i++)
				{
					// Validate any value where they've checked the box.
					if (zzValidateValue(Cast.ToBool(controlValues[i, 2]), controlValues[i, 1], controlValues[i, 3]) != ReturnCode.Ok)
					{
						return (ReturnCode.No | ~ReturnCode.Ok);
					}
				}

				return ReturnCode.Ok;
			}
		}

		private ReturnCode zzValidateValue(bool bvIsReference, string svValue, string svCaption)
		{
			if (bvIsReference == false)
			{
				// No validation required.
				return ReturnCode.Ok;
			}

			string sMsg;
			if (String.IsNullOrEmpty(svValue))
			{
				sMsg = "You must supply a value for the " + Str.Quote(svCaption) + " column or uncheck the Cell Reference box.";
			}
			else if (omWiz.CellReferencesIntersect(smDestinationCell, svValue))
			{
				sMsg = "The cell reference specified for " + Str.Quote(svCaption) + " is already being used as the destination for the new OCImport function.";
			}
			else
			{
				// All good.
				return ReturnCode.Ok;
			}

			// Validation failed.  Show them the current step and return the error.
			if (uiNav1.CurrentStep != uiNav.efmdStep.eValues)
			{
				// On failure, jump to the Values step so the user sees the field the message
				// refers to.
				uiNav1.CurrentStep = uiNav.efmdStep.eValues;
			}

			Messaging.AuditMessage(sMsg);
			return (ReturnCode.No | ~ReturnCode.Ok);
		}

		private ReturnCode zzValidateValues_EntryGridTarget()
		{
			// Verify that the key cell is empty, and if not, prompt the user.
			do
			{
				string sType = "";

				// An empty sType after this call means the destination is free. Otherwise it names
				// what already occupies the cell.
				if (omWiz.CheckEntryGridTarget(smDestinationCell, ref sType) != ReturnCode.Ok)
				{
					if (Messaging.AuditMessage("Unable to verify that the destination cell for the entry grid is empty.  Are you sure you want to continue?", MessageBoxIcon.Question) == DialogResult.Yes)
					{
						// The dialog may have been hidden for an earlier cell pick. Clear the flag
						// so that Close() after Finish does not reopen it.
						bmReShowForm = false;
						return ReturnCode.Ok;
					}

					return ReturnCode.No;
				}

				if (String.IsNullOrEmpty(sType))
				{
					// The key cell is empty, so the grid can be written. Clear the re-show flag
					// for the same reason as above.
					bmReShowForm = false;
					return ReturnCode.Ok;
				}

				if (Messaging.AuditMessage("There is already " + Str.AnA(sType) + " in the destination cell.  Would you like to select a different location for the entry grid?", MessageBoxIcon.Question) == DialogResult.No)
				{
					// Indicates that they want to cancel the save.
					return ReturnCode.No;
				}
			}
			while (zzWizSelectCell(ref smDestinationCell, "Select the cell where you want to place the entry grid.") == ReturnCode.Ok);

			// Cell selection failed, so we're kicking them out no matter what.
			return ReturnCode.No;
		}
		#endregion

		#region Client events
		private void uiParentRecord1_SelectCell(ref string srAddress)
		{
			zzWizSelectCell(ref srAddress, zzParentSelectorLabel());
		}

		private void uiValues1_SelectCell(ref string srAddress, string svPromptText, ref ReturnCode erReturncode)
		{
			erReturncode = zzWizSelectCell(ref srAddress, svPromptText);
		}

		private ReturnCode zzWizSelectCell(ref string srAddress, string svPromptText)
		{
			// Set this before Hide(). Hiding a modal form ends ShowDialog, and the loop in
			// zzShowFormHideable reopens the dialog only while this flag is true.
			bmReShowForm = true;
			Hide();
			// The form stays hidden while the add-in prompts for a cell.
			return omWiz.SelectCell(ref srAddress, svPromptText);
		}

		private void uiValues1_ValidateCellReference(string svAddress, ref bool brIsValid)
		{
			brIsValid = omWiz.IsValidCellReference(svAddress);
		}
		#endregion
	}
}

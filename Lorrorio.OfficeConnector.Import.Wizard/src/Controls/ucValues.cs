/*
 * Lets the user either ask for an entry grid or link each selected record column to a worksheet
 * cell or named range. Initialize builds the four grid columns when the record type changes, then
 * syncs the rows so there is one row per selected ColumnDef, with that ColumnDef kept in the row's
 * Tag. Typed text, the Enter key, cell validation and the cell-picker button (which raises
 * SelectCell) all feed zzHandleNewComboBoxItem. That method adds the address to the shared
 * drop-down list and refreshes the row's checkbox through ValidateCellReference. ColumnValues
 * reads the rows back into a string table for the caller.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Lorrorio.Core;
using Lorrorio.CoreUI;
using Lorrorio.Excel;
using Lorrorio.OC.Import.Wizard.Properties;
using Lorrorio.Core.Utility;

//=====================================================================================================================
namespace Lorrorio.OC.Import.Wizard.Controls
{
//=====================================================================================================================
// Description: This user control allows the user to identify how the column values should then be integrated into 
// their Excel worksheet.
//---------------------------------------------------------------------------------------------------------------------
internal class ucValues : UserControl
{
//=====================================================================================================================
private IContainer components;
/// <summary>
/// These names are both the grid column Names and the keys used to look up cells. The Column and
/// Value names also serve as header text, and smcColValue is reused as a trace label.
/// </summary>
private const string smcColCellRef = "CellRef";
private const string smcColName = "Column";
private const string smcColValue = "Value";
private const string smcColButton = "Button";
/// <summary>
/// Replaced on every Initialize call. dgvValues_CellClick uses it as the base when it fixes up a
/// picked cell address.
/// </summary>
private string smDestinationCellAddress;
/// <summary>
/// The record type from the last Initialize call. zzInitUI compares its Key to decide whether to
/// rebuild the grid columns or keep the current rows.
/// </summary>
private cRecordType omRecordType;
private Lorrorio.CoreUI.UserControls.NoFlickerTableLayoutPanel tlpMain;
private RadioButton rbEntryGrid;
private RadioButton rbLinkColumns;
private Lorrorio.CoreUI.UserControls.StandardDataGridView dgvValues;

//---------------------------------------------------------------------------------------------------------------------
internal event EventHandler<PromptForCellAddressEventArgs> SelectCell;
/// <summary>
/// Raised from zzIsValidCellReference with the trimmed address. The IsValid value the handler
/// leaves is written to the row's Cell Reference checkbox.
/// </summary>
internal event EventHandler<ValidateCellAddressEventArgs> ValidateCellReference;

//---------------------------------------------------------------------------------------------------------------------
public ucValues()
{
	InitializeComponent();
} //ucValues

//---------------------------------------------------------------------------------------------------------------------
internal bool CreateEntryGrid
{
	// Clicking the grid switches back to the link option (see dgvValues_MouseDown), so this is
	// only true while the user has left the grid alone.
	get { return rbEntryGrid.Checked; }
} //CreateEntryGrid
//---------------------------------------------------------------------------------------------------------------------
internal string[,] ColumnValues
{
	// The table is built fresh on each read. Each read also writes the grid's checkbox and value
	// back into the rows' ColumnDef objects.
	get { return zzColumnValues(); }
} //ColumnValues

//---------------------------------------------------------------------------------------------------------------------
private string[,] zzColumnValues()
{
	// There is one output row per grid row. The width is the number of ValuesArrayColumnIndex
	// members, and each member's value is used as a column index, so three linked columns give
	// three rows.
	int mnRows = dgvValues.Rows.Count;
	string[,] laColumnValues = new string[mnRows, Enum.GetValues(typeof(Lorrorio.OC.Import.Wizard.
			ImportFormulaWizard.ValuesArrayColumnIndex)).Length];
	ColumnDef loColumn;

	try
	{
		for (int X = 0; X < mnRows; X++)
		{
			// Output row order is the grid order, which is the order in which zzUpdateGridRows
			// added the rows.
			loColumn = this.UpdateColumnDef(dgvValues.Rows[X]);

			Log.Trace(loColumn.Caption, "Name", loColumn.Name, "IsCellRef", loColumn.IsCellRef,
					smcColValue, loColumn.Value);
			laColumnValues[X, (int)ImportFormulaWizard.ValuesArrayColumnIndex.Name] = loColumn.Name;
			laColumnValues[X, (int)ImportFormulaWizard.ValuesArrayColumnIndex.Value] = loColumn.Value;
			// The flag is stored as its string form, "True" or "False".
			laColumnValues[X, (int)ImportFormulaWizard.ValuesArrayColumnIndex.IsReference] = Convert.ToString
					(loColumn.IsCellRef);
			laColumnValues[X, (int)ImportFormulaWizard.ValuesArrayColumnIndex.Caption] = loColumn.Caption;
		} //for
	} catch (Exception loEx) {
		// Errors are logged, not thrown. The caller gets the array with the rows before the
		// failure filled and the remaining entries left null.
		Log.Exception(loEx);
	} //try
	return laColumnValues;
} //zzColumnValues

//---------------------------------------------------------------------------------------------------------------------
private ColumnDef UpdateColumnDef(DataGridViewRow row)
{
	// Every row is added with a ColumnDef in its Tag, and AllowUserToAddRows is off. So no blank
	// new-entry row reaches this cast.
	ColumnDef loColDef = (ColumnDef)row.Tag;

	loColDef.IsCellRef = Cast.ToBool(row.Cells[smcColCellRef].Value);
	loColDef.Value = Convert.ToString(row.Cells[smcColValue].Value);
	return loColDef;
} //UpdateColumnDef

//---------------------------------------------------------------------------------------------------------------------
internal ReturnCode Initialize(string svDestinationCellAddress, cRecordType ovRecordType,
		CustomLayout ovSelectedLayout, string[] svaNamedRanges)
{
	try
	{
		zzInitUI(svDestinationCellAddress, ovRecordType, ovSelectedLayout, svaNamedRanges);
	} catch (Exception loEx) {
		// Any setup exception is handed to Messaging.HandleUnexpected, and its ReturnCode is
		// returned instead of Success.
		return Messaging.HandleUnexpected(loEx);
	} //try
	return ReturnCode.Success;
} //Initialize

//---------------------------------------------------------------------------------------------------------------------
private void zzInitUI(string svDestinationCellAddress, cRecordType ovRecordType, CustomLayout ovSelectedLayout,
		string[] svaNamedRanges)
{
	smDestinationCellAddress = svDestinationCellAddress;
	// On the first call, or when the Key differs, the columns are rebuilt (which refreshes the
	// named-range list) and the link option is selected. For the same Key, the existing rows,
	// typed values and chosen option are kept, and svaNamedRanges is not used.
	if (omRecordType == null || omRecordType.Key != ovRecordType.Key)
	{
		omRecordType = ovRecordType;
		zzInitUI_Grid(ovRecordType, svaNamedRanges);
		rbLinkColumns.Checked = true;
	} //if
	// Rows are synced on every call, so changing which columns are selected takes effect even when
	// the columns are not rebuilt.
	zzUpdateGridRows(ovRecordType, ovSelectedLayout);
} //zzInitUI

//---------------------------------------------------------------------------------------------------------------------
private void zzInitUI_Grid(cRecordType ovRecordType, string[] svaNamedRanges)
{
	// Rows cannot be added or deleted and columns cannot be reordered or resized. Only one cell is
	// selected at a time, and StandardTab makes Tab leave the grid instead of moving between
	// cells.
	dgvValues.AllowUserToAddRows = false;
	dgvValues.AllowUserToDeleteRows = false;
	dgvValues.AllowUserToOrderColumns = false;
	dgvValues.AllowUserToResizeColumns = false;
	dgvValues.AllowUserToResizeRows = false;
	dgvValues.BackgroundColor = Color.FromKnownColor(KnownColor.Window);
	dgvValues.MultiSelect = false;
	dgvValues.SelectionMode = DataGridViewSelectionMode.CellSelect;
	dgvValues.DefaultCellStyle.WrapMode = DataGridViewTriState.False;
	dgvValues.StandardTab = true;
	dgvValues.ScrollBars = ScrollBars.Vertical;
	dgvValues.ReadOnly = false;
	dgvValues.RowHeadersVisible = false;

	var loCols = dgvValues.Columns;

	// The order of these columns matters. Rows.Add in zzUpdateGridRows passes checkbox, caption
	// and value by position, and dgvValues_EditingControlShowing relies on the Value column's
	// display index.
	loCols.Clear();
	loCols.Add(zzColCheck());
	loCols.Add(zzColColumn());
	loCols.Add(zzColValue(svaNamedRanges));
	loCols.Add(zzColButton());
	zzResizeGridColumns();
	zzHideGridSelection();
} //zzInitUI_Grid

//---------------------------------------------------------------------------------------------------------------------
private DataGridViewCheckBoxColumn zzColCheck()
{
	// Passing false gives a plain two-state checkbox.
	return new DataGridViewCheckBoxColumn(false)
	{
		Name = smcColCellRef,
		HeaderText = "Cell Reference",
		HeaderCell = { Style = { Alignment = DataGridViewContentAlignment.BottomCenter } },
		DefaultCellStyle = { SelectionBackColor = Color.FromKnownColor(KnownColor.Window)  }
	};
} //zzColCheck

//---------------------------------------------------------------------------------------------------------------------
private DataGridViewTextBoxColumn zzColColumn()
{
	return new DataGridViewTextBoxColumn()
	{
		ReadOnly = true,
		Name = smcColName,
		HeaderText = smcColName,
		HeaderCell = { Style = { Alignment = DataGridViewContentAlignment.BottomLeft } },
		DefaultCellStyle = { SelectionBackColor = Color.FromKnownColor(KnownColor.Window) }
	};
} //zzColColumn

//---------------------------------------------------------------------------------------------------------------------
private DataGridViewComboBoxColumn zzColValue(string[] svaNamedRanges)
{
	DataGridViewComboBoxColumn lrCol = new DataGridViewComboBoxColumn();

	lrCol.Name = smcColValue;
	lrCol.HeaderText = smcColValue;
	lrCol.HeaderCell.Style.Alignment = DataGridViewContentAlignment.BottomLeft;
	lrCol.Resizable = DataGridViewTriState.False;
	// A null array adds nothing, and null or empty names are skipped. Duplicate names are not
	// filtered out.
	if (svaNamedRanges != null)
	{
		foreach (string svNamedRange in svaNamedRanges)
		{
			if (!string.IsNullOrEmpty(svNamedRange))
			{
				lrCol.Items.Add(svNamedRange);
			} //if
		} //foreach
	} //if
	return lrCol;
} //zzColValue

//---------------------------------------------------------------------------------------------------------------------
private DataGridViewImageColumn zzColButton()
{
	return new DataGridViewImageColumn()
	{
		Image = Resources.CellSelector3,
		Name = smcColButton,
		HeaderText = "",
		HeaderCell = { Style = { Alignment = DataGridViewContentAlignment.BottomLeft } },
		ToolTipText = "Click to select a cell in Excel"
	};
} //zzColButton

//---------------------------------------------------------------------------------------------------------------------
private void zzResizeGridColumns()
{
	// The lookups below need all four named columns. Before zzInitUI_Grid has built them, this
	// method does nothing.
	if (dgvValues.Columns.Count < 4)
	{
		return;
	} //if

	DataGridViewColumnCollection lrCols = dgvValues.Columns;

	lrCols[smcColCellRef].AutoSizeMode = DataGridViewAutoSizeColumnMode.ColumnHeader;
	lrCols[smcColName].AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;
	// The picker image column is fixed at 22 pixels. The Value column fills whatever width the
	// header-sized checkbox and the text-sized name column leave.
	lrCols[smcColButton].Width = 22;
	lrCols[smcColValue].AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
} //zzResizeGridColumns

//---------------------------------------------------------------------------------------------------------------------
private void zzUpdateGridRows(cRecordType ovRecordType, CustomLayout ovSelectedLayout)
{
	ColumnDef loColDef;
	// If the record type has custom layouts, ovSelectedLayout must not be null, because its
	// Columns decide the rows. Otherwise the record type's own Columns are used.
	var loCols = ovRecordType.HasCustomLayouts ? ovSelectedLayout.Columns : ovRecordType.Columns;
	DataGridViewRow lrRow;
	int lnRow;

	//=== Remove the rows that are not selected ===
	for (lnRow = dgvValues.RowCount - 1; lnRow >= 0; lnRow--)
	{
		// The loop walks backwards so that removing a row does not shift rows still to be visited.
		// Example: with rows A and B, and columns A (selected), B (unselected) and C (selected), B
		// is removed here, A keeps its edits, and C is added below.
		lrRow = dgvValues.Rows[lnRow];
		loColDef = (ColumnDef)lrRow.Tag;
		if (!loColDef.IsSelected || !loCols.ContainsKey(loColDef.Name))
		{
			dgvValues.Rows.Remove(lrRow);
		} //if
	} //for

	//=== Add the selected columns to the grid ===
	foreach (ColumnDef loCol in loCols.Values)
	{
		// Rows are matched by Name, so a selected column that is already shown is not added twice.
		if (loCol.IsSelected && !zzGridRowExists(loCol))
		{
			//=== Create a row for the updated information ===
			lnRow = dgvValues.Rows.Add(loCol.IsCellRef, loCol.Caption, loCol.Value);
			// Rows.Add returns the new row's index. The Tag is set straight after the add so that
			// every row holds its ColumnDef.
			lrRow = dgvValues.Rows[lnRow];
			lrRow.Tag = loCol;
			lrRow.Cells[smcColButton].ToolTipText = "Click to select a cell in Excel";
		} //if
	} //foreach
} //zzUpdateGridRows

//---------------------------------------------------------------------------------------------------------------------
private bool zzGridRowExists(ColumnDef ovCol)
{
	foreach (DataGridViewRow lrRow in dgvValues.Rows)
	{
		if (((ColumnDef)lrRow.Tag).Name == ovCol.Name)
		{
			return true;
		} //if
	} //foreach
	return false;
} //zzGridRowExists

//---------------------------------------------------------------------------------------------------------------------
private void zzHideGridSelection()
{
	// This pairs with dgvValues_Leave, which makes the selection colours equal to the normal
	// colours so the selected cell looks unselected while another control has focus. Entering the
	// grid restores the highlight.
	var loStyle = dgvValues.DefaultCellStyle;

	//=== Show the selection highlight in the data grid view ===
	loStyle.SelectionBackColor = Color.FromKnownColor(KnownColor.Highlight);
	loStyle.SelectionForeColor = Color.FromKnownColor(KnownColor.HighlightText);
} //zzHideGridSelection

//---------------------------------------------------------------------------------------------------------------------
private void zzEnableGrid(bool bvEnabled)
{
	//=== Enable the grid or not ===
	Color loColor = bvEnabled ? Color.FromKnownColor(KnownColor.ControlText) : Color.FromKnownColor(KnownColor.GrayText);
	// Only the colours change: a greyed grid still accepts edits. Switching the grid off also
	// clears its selection.
	dgvValues.ForeColor = loColor;
	dgvValues.ColumnHeadersDefaultCellStyle.ForeColor = loColor;

	if (!bvEnabled )
	{
		dgvValues.ClearSelection();
	} //if
} //zzEnableGrid
//---------------------------------------------------------------------------------------------------------------------
private void dgvValues_CellClick(object sender, DataGridViewCellEventArgs e)
{
	// A RowIndex of -1 is the header row. Only clicks on the picker column's data rows go on.
	if (e.ColumnIndex != dgvValues.Columns[smcColButton].Index || e.RowIndex < 0)
	{
		return;
	} //if

	DataGridViewRow lrRow = dgvValues.Rows[e.RowIndex];
	DataGridViewComboBoxCell lrCell = (DataGridViewComboBoxCell)lrRow.Cells[smcColValue];
	// The cell's current text is offered to the handler as the starting address.
	string svAddress = Convert.ToString(lrCell.Value);
	PromptForCellAddressEventArgs loArgs = new PromptForCellAddressEventArgs()
	{
		Address = svAddress,
		Prompt = "Please select the input cell for " + Convert.ToString(lrRow.Cells[smcColName].Value) + "."
	};

	SelectCell?.Invoke(this, loArgs);
	// Only a Success result changes the value. Either way, focus then moves to the row's value
	// cell.
	if (loArgs.ReturnCode == ReturnCode.Success)
	{
		// The picked address is passed through cCellRef.FixupCellReference together with the
		// stored destination address before it is stored.
		svAddress = cCellRef.FixupCellReference(loArgs.Address, smDestinationCellAddress);
		zzHandleNewComboBoxItem(lrCell, svAddress);
	} //if
	lrCell.Selected = true;
} //dgvValues_CellClick

//---------------------------------------------------------------------------------------------------------------------
private void dgvValues_CellValidating(object sender, DataGridViewCellValidatingEventArgs e)
{
	// e.FormattedValue is the text being committed, and CurrentCell is the cell being validated.
	if (e.ColumnIndex == dgvValues.Columns[smcColValue].Index)
	{
		zzHandleNewComboBoxItem(dgvValues.CurrentCell, Convert.ToString(e.FormattedValue));
	} //if
} //dgvValues_CellValidating

//---------------------------------------------------------------------------------------------------------------------
private void zzHandleNewComboBoxItem(DataGridViewCell ovCell, string svValue)
{
	// The Items list belongs to the column, so an address added for one row appears in every row's
	// drop-down.
	var lrCol = (DataGridViewComboBoxColumn) dgvValues.Columns[smcColValue];
	var luCells = lrCol.Items;

	// Callers such as dgvValues_KeyDown may pass a cell from any column, so cells outside the
	// Value column are ignored.
	if (ovCell.ColumnIndex != lrCol.Index)
	{
		return;
	} //if
	// Blank or whitespace-only text is ignored, and the cell keeps its previous value.
	if (string.IsNullOrWhiteSpace(svValue))
	{
		return;
	} //if

	string svAddress = svValue.Trim();
	// For example, "  B5 " is trimmed to "B5" and added once. Entering it again finds the existing
	// entry.
	if (!luCells.Contains(svAddress))
	{
		luCells.Add(svAddress);
	} //if
	// A combo cell only displays values that are in its Items, so the address is added to the list
	// before it is assigned.
	ovCell.Value = luCells[luCells.IndexOf(svAddress)];

	//=== only update the cell reference checkbox column if the value changed ===
	if (!object.Equals(ovCell.Value, ovCell.Tag))
	{
		// The cell's Tag remembers the last value that was checked. The Enter key followed by
		// validation therefore does not raise ValidateCellReference twice, and it does not
		// overwrite a checkbox the user has since changed by hand.
		ovCell.OwningRow.Cells[smcColCellRef].Value = zzIsValidCellReference(svAddress);
		ovCell.Tag = ovCell.Value;
	} //if
} //zzHandleNewComboBoxItem

//---------------------------------------------------------------------------------------------------------------------
private bool zzIsValidCellReference(string svAddress)
{
	ValidateCellAddressEventArgs loArgs = new ValidateCellAddressEventArgs()
	{
		CellAddress = svAddress
	};

	ValidateCellReference?.Invoke(this, loArgs);
	// With no subscriber, the result is whatever IsValid holds when the event args are created.
	return loArgs.IsValid;
} //zzIsValidCellReference
//---------------------------------------------------------------------------------------------------------------------
private void dgvValues_EditingControlShowing(object sender, DataGridViewEditingControlShowingEventArgs e)
{
	var lrColCombo = (DataGridViewComboBoxColumn) dgvValues.Columns[smcColValue];

	// CurrentCellAddress.X is a column index. It equals the Value column's DisplayIndex because
	// the columns are added in order and reordering is turned off.
	if (dgvValues.CurrentCellAddress.X != lrColCombo.DisplayIndex)
	{
		return;
	} //if
	ComboBox lrCombo;

	try
	{
		// An editing control that is not a ComboBox makes this cast throw, and that cell is left
		// unchanged.
		lrCombo = (ComboBox) e.Control;
	} catch (Exception) {
		return;
	} //try
	if (lrCombo == null)
	{
		return;
	} //if
	// The DropDown style lets the user type an address that is not in the list. The validation
	// path then adds it to the list.
	lrCombo.DropDownStyle = ComboBoxStyle.DropDown;
} //dgvValues_EditingControlShowing

//---------------------------------------------------------------------------------------------------------------------
private void dgvValues_Enter(object sender, EventArgs e)
{
	zzHideGridSelection();
} //dgvValues_Enter

//---------------------------------------------------------------------------------------------------------------------
private void dgvValues_KeyDown(object sender, KeyEventArgs e)
{
	// KeyData includes modifier keys, so Shift+Enter and similar combinations do not pass this
	// check.
	if (e.KeyData != Keys.Return)
	{
		return;
	} //if

	var lrCell = dgvValues.CurrentCell;
	// The edited formatted value is the text still in the editor, so typing an address and
	// pressing Enter applies it before the cell commits.
	zzHandleNewComboBoxItem(lrCell, Convert.ToString(lrCell.GetEditedFormattedValue(lrCell.RowIndex,
			DataGridViewDataErrorContexts.Formatting)));
} //dgvValues_KeyDown

//---------------------------------------------------------------------------------------------------------------------
private void dgvValues_Leave(object sender, EventArgs e)
{
	var loStyle = dgvValues.DefaultCellStyle;

	loStyle.SelectionBackColor = loStyle.BackColor;
	loStyle.SelectionForeColor = loStyle.ForeColor;
} //dgvValues_Leave

//---------------------------------------------------------------------------------------------------------------------
private void dgvValues_MouseDown(object sender, MouseEventArgs e)
{
	// Any mouse press on the grid selects the link option and restores the normal text colours.
	rbLinkColumns.Checked = true;
	zzEnableGrid(true);
} //dgvValues_MouseDown

//---------------------------------------------------------------------------------------------------------------------
private void rbEntryGrid_Click(object sender, EventArgs e)
{
	// Choosing the entry grid only greys out the link grid. The rows and their values are kept.
	zzEnableGrid(false);
} //rbEntryGrid_Click

//---------------------------------------------------------------------------------------------------------------------
private void rbLinkColumns_Click(object sender, EventArgs e)
{
	zzEnableGrid(true);
} //rbLinkColumns_Click
//---------------------------------------------------------------------------------------------------------------------
protected override void Dispose(bool disposing)
{
	// Only the components container is disposed here. Child controls are released by the base
	// Dispose.
	if (disposing && (components != null))
	{
		components.Dispose();
	} //if

	base.Dispose(disposing);
} //Dispose

//---------------------------------------------------------------------------------------------------------------------
private void InitializeComponent()
{
			this.tlpMain = new Lorrorio.CoreUI.UserControls.NoFlickerTableLayoutPanel();
			this.rbEntryGrid = new System.Windows.Forms.RadioButton();
			this.rbLinkColumns = new System.Windows.Forms.RadioButton();
			this.dgvValues = new Lorrorio.CoreUI.UserControls.StandardDataGridView();
			this.tlpMain.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.dgvValues)).BeginInit();
			this.SuspendLayout();
			// 
			// tlpMain
			// 
			this.tlpMain.ColumnCount = 1;
			this.tlpMain.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this.tlpMain.Controls.Add(this.rbEntryGrid, 0, 0);
			this.tlpMain.Controls.Add(this.rbLinkColumns, 0, 1);
			this.tlpMain.Controls.Add(this.dgvValues, 0, 2);
			this.tlpMain.Dock = System.Windows.Forms.DockStyle.Fill;
			this.tlpMain.Location = new System.Drawing.Point(0, 0);
			this.tlpMain.Margin = new System.Windows.Forms.Padding(0);
			this.tlpMain.Name = "tlpMain";
			this.tlpMain.RowCount = 3;
			this.tlpMain.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 30F));
			this.tlpMain.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 30F));
			this.tlpMain.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this.tlpMain.Size = new System.Drawing.Size(270, 155);
			this.tlpMain.TabIndex = 0;
			// 
			// rbEntryGrid
			// 
			this.rbEntryGrid.AutoSize = true;
			this.rbEntryGrid.Location = new System.Drawing.Point(0, 0);
			this.rbEntryGrid.Margin = new System.Windows.Forms.Padding(0);
			this.rbEntryGrid.Name = "rbEntryGrid";
			this.rbEntryGrid.Size = new System.Drawing.Size(235, 17);
			this.rbEntryGrid.TabIndex = 0;
			this.rbEntryGrid.TabStop = true;
			this.rbEntryGrid.Text = "&Create an entry grid for the selected columns";
			this.rbEntryGrid.UseVisualStyleBackColor = true;
			this.rbEntryGrid.Click += new System.EventHandler(this.rbEntryGrid_Click);
			// 
			// rbLinkColumns
			// 
			this.rbLinkColumns.AutoSize = true;
			this.rbLinkColumns.Location = new System.Drawing.Point(0, 30);
			this.rbLinkColumns.Margin = new System.Windows.Forms.Padding(0);
			this.rbLinkColumns.Name = "rbLinkColumns";
			this.rbLinkColumns.Size = new System.Drawing.Size(245, 17);
			this.rbLinkColumns.TabIndex = 1;
			this.rbLinkColumns.TabStop = true;
			this.rbLinkColumns.Text = "&Link selected columns to cells in my worksheet";
			this.rbLinkColumns.UseVisualStyleBackColor = true;
			this.rbLinkColumns.Click += new System.EventHandler(this.rbLinkColumns_Click);
			// 
			// dgvValues
			// 
			this.dgvValues.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
			this.dgvValues.Dock = System.Windows.Forms.DockStyle.Fill;
			this.dgvValues.Location = new System.Drawing.Point(0, 60);
			this.dgvValues.Margin = new System.Windows.Forms.Padding(0);
			this.dgvValues.Name = "dgvValues";
			this.dgvValues.Size = new System.Drawing.Size(270, 95);
			this.dgvValues.TabIndex = 2;
			this.dgvValues.CellClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.dgvValues_CellClick);
			this.dgvValues.CellValidating += new System.Windows.Forms.DataGridViewCellValidatingEventHandler(this.dgvValues_CellValidating);
			this.dgvValues.EditingControlShowing += new System.Windows.Forms.DataGridViewEditingControlShowingEventHandler(this.dgvValues_EditingControlShowing);
			this.dgvValues.Enter += new System.EventHandler(this.dgvValues_Enter);
			this.dgvValues.KeyDown += new System.Windows.Forms.KeyEventHandler(this.dgvValues_KeyDown);
			this.dgvValues.Leave += new System.EventHandler(this.dgvValues_Leave);
			this.dgvValues.MouseDown += new System.Windows.Forms.MouseEventHandler(this.dgvValues_MouseDown);
			// 
			// ucValues
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.tlpMain);
			this.Name = "ucValues";
			this.Size = new System.Drawing.Size(270, 155);
			this.tlpMain.ResumeLayout(false);
			this.tlpMain.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.dgvValues)).EndInit();
			this.ResumeLayout(false);

}
//=====================================================================================================================
}
//=====================================================================================================================
} //Lorrorio.OC.Import.Wizard.Controls

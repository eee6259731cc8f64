/*
 * Lets the user choose between an entry grid and linking data columns to worksheet cells, and
 * edits the link for each column in a four-column grid. Initialize keeps the destination address
 * and rebuilds the grid columns only when it gets a different record type object. It then adds or
 * removes rows to match the selected column definitions. Each row's Tag holds its cColumnDef.
 * Typed or picked addresses go into a dropdown list that all rows share. The cell-reference
 * checkbox is set through the ValidateCellReference event. ColumnValues copies the grid back into
 * the definitions and returns them as an array.
 */
using Lorrorio.Core;
using Lorrorio.CoreUI;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using Lorrorio.OC.Import.Wizard.My.Resources;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;

namespace Lorrorio.OC.Import.Wizard
{
	internal partial class uiValues
	{
		/// <summary>
		/// Cells are looked up by these names. Column positions come from the cols.Add order in
		/// zzInitUI_Grid, and the row arrays in zzUpdateGridRows follow that order.
		/// </summary>
		private const string smcColCellRef = "CellRef";
		private const string smcColName = "Column";
		private const string smcColValue = "Value";
		private const string smcColButton = "Button";

		/// <summary>
		/// Passed to cCellRef.FixupCellReference whenever the user picks a cell with the button
		/// column.
		/// </summary>
		private string smDestinationCellAddress;
		/// <summary>
		/// Compared by reference in zzInitUI, so the columns are rebuilt only when a different
		/// record type object arrives.
		/// </summary>
		private cRecordType omRecordType;

		public uiValues()
		{
			base.Load += uiValues_Load;
			InitializeComponent();
		}

		/// <summary>
		/// False means link mode, which zzInitUI selects each time it rebuilds the grid.
		/// </summary>
		internal bool CreateEntryGrid {
			get { return rbEntryGrid.Checked; }
		}

		internal string[,] ColumnValues {
			get { return zzColumnValues(); }
		}

		/// <summary>
		/// Besides filling the array, this writes each row's checkbox and value back into the
		/// cColumnDef in its Tag, so reading ColumnValues changes those definitions. A grid with 2
		/// rows gives a 2x4 array, and an empty grid gives a 0x4 array. If an exception occurs it
		/// is logged and the partly filled array is still returned.
		/// </summary>
		private string[,] zzColumnValues()
		{
			int num = dgvValues.Rows.Count - 1;
			var arrVals = new string[(num + 1), 4];
			try {
				// 0 = ColumnName, 1 = value, 2 = use cell ref flag, 3 = caption
				cColumnDef colOpts;

				for (int i = 0; i <= num; i++) {
					DataGridViewRow row = dgvValues.Rows[i];
					colOpts = (cColumnDef)row.Tag;

					colOpts.IsCellRef = Conversions.ToBoolean(row.Cells[smcColCellRef].Value);
					colOpts.Value = Conversions.ToString(row.Cells[smcColValue].Value);

					arrVals[i, 0] = colOpts.Name;
					arrVals[i, 1] = colOpts.Value;
					// The flag is stored as text through the VB conversion, for example "True".
					arrVals[i, 2] = Conversions.ToString(colOpts.IsCellRef);
					arrVals[i, 3] = colOpts.Caption;
				}
			} catch (Exception ex) {
				ProjectData.SetProjectError(ex);
				Exception except=ex;
				Log.Exception(except);
				ProjectData.ClearProjectError();
			}
			return arrVals;
		}

		/// <summary>
		/// On success the default ReturnCode is returned. Any exception goes to
		/// Messaging.HandleUnexpected, and the code it gives back is returned.
		/// </summary>
		internal ReturnCode Initialize(string svDestinationCellAddress, cRecordType ovRecordType, cLayout ovSelectedLayout, string[] svaNamedRanges)
		{
			ReturnCode functionReturnValue=default(ReturnCode);
			try {
				zzInitUI(svDestinationCellAddress, ovRecordType, ovSelectedLayout, svaNamedRanges);
			} catch (Exception ex) {
				ProjectData.SetProjectError(ex);
				Exception except=ex;
				functionReturnValue = Messaging.HandleUnexpected(except);
				ProjectData.ClearProjectError();
				return functionReturnValue;
			}
			return functionReturnValue;
		}

		private void zzInitUI(string svDestinationCellAddress, cRecordType ovRecordType, cLayout ovSelectedLayout, string[] svaNamedRanges)
		{
			smDestinationCellAddress = svDestinationCellAddress;

			// If the same record type object comes back, the columns, the dropdown items and the
			// chosen entry mode are all kept.
			if ((object)ovRecordType != (object)omRecordType) {
				omRecordType = ovRecordType;
				zzInitUI_Grid(ovRecordType, svaNamedRanges);
				// Default entry mode is link columns
				rbLinkColumns.Checked = true;
			}
			// Rows are synced on every call, so a change of layout or selection shows even when
			// the columns are not rebuilt.
			zzUpdateGridRows(ovRecordType, ovSelectedLayout);
		}

		private void zzInitUI_Grid(cRecordType ovRecordType, string[] svaNamedRanges)
		{
			MyDataGridView currentgrid = dgvValues;
			currentgrid.AllowUserToAddRows = false;
			currentgrid.AllowUserToDeleteRows = false;
			currentgrid.AllowUserToOrderColumns = false;
			currentgrid.AllowUserToResizeColumns = false;
			currentgrid.AllowUserToResizeRows = false;
			currentgrid.BackgroundColor = Color.FromKnownColor(KnownColor.Window);
			currentgrid.MultiSelect = false;
			currentgrid.SelectionMode = DataGridViewSelectionMode.CellSelect;
			currentgrid.DefaultCellStyle.WrapMode = DataGridViewTriState.False;
			// With StandardTab set, Tab moves focus out of the grid instead of from cell to cell.
			currentgrid.StandardTab = true;
			currentgrid.ScrollBars = ScrollBars.Vertical;
			currentgrid.ReadOnly = false;
			currentgrid.RowHeadersVisible = false;

			DataGridViewColumnCollection cols = dgvValues.Columns;
			cols.Clear();
			cols.Add(zzColCheck());
			cols.Add(zzColColumn());
			cols.Add(zzColValue(svaNamedRanges));
			cols.Add(zzColButton());

			// Despite its name, this applies the system highlight colors; dgvValues_Leave hides
			// them again.
			zzHideGridSelection();
		}

		private DataGridViewCheckBoxColumn zzColCheck()
		{
			DataGridViewCheckBoxColumn objCol;
			// The false argument makes a two-state checkbox, with no indeterminate state.
			var tempVar = new DataGridViewCheckBoxColumn(false);
			tempVar.Name = smcColCellRef;
			tempVar.HeaderText = "Cell Reference";
			objCol = tempVar;
			objCol.HeaderCell.Style.Alignment = DataGridViewContentAlignment.BottomCenter;
			// A window-colored selection background keeps the checkbox cell from showing a
			// highlight block.
			objCol.DefaultCellStyle.SelectionBackColor = Color.FromKnownColor(KnownColor.Window);

			return objCol;
		}

		private DataGridViewTextBoxColumn zzColColumn()
		{
			DataGridViewTextBoxColumn objCol;
			var tempVar = new DataGridViewTextBoxColumn();
			tempVar.ReadOnly = true;
			tempVar.Name = smcColName;
			tempVar.HeaderText = smcColName;
			objCol = tempVar;
			objCol.HeaderCell.Style.Alignment = DataGridViewContentAlignment.BottomLeft;
			objCol.DefaultCellStyle.SelectionBackColor = Color.FromKnownColor(KnownColor.Window);

			return objCol;
		}

		private DataGridViewComboBoxColumn zzColValue(string[] svaNamedRanges)
		{
			DataGridViewComboBoxColumn objCol;
			var tempVar = new DataGridViewComboBoxColumn();
			tempVar.Name = smcColValue;
			tempVar.HeaderText = smcColValue;
			objCol = tempVar;
			objCol.HeaderCell.Style.Alignment = DataGridViewContentAlignment.BottomLeft;
			objCol.Resizable = DataGridViewTriState.False;

			// Named ranges become the starting dropdown entries, and a null array leaves the list
			// empty. Items belong to the column, so every row shares the list.
			if (svaNamedRanges != null) {
				DataGridViewComboBoxCell.ObjectCollection items = objCol.Items;
				var tempArray = svaNamedRanges;
				for (int i = 0; i < tempArray.Length; i++) {
                    string s = tempArray[i];
                    items.Add(s);
				}
			}
			return objCol;
		}

		private DataGridViewImageColumn zzColButton()
		{
			DataGridViewImageColumn objCol;
			var tempVar = new DataGridViewImageColumn();
			tempVar.Image = Resources.CellSelector3;
			tempVar.Name = smcColButton;
			tempVar.HeaderText = "";
			objCol = tempVar;
			objCol.HeaderCell.Style.Alignment = DataGridViewContentAlignment.BottomLeft;
			objCol.ToolTipText = "Click to select a cell in Excel";

			return objCol;
		}

		private void zzResizeGridColumns()
		{
			// This runs only once all four columns exist. Value takes the remaining width and the
			// button column is fixed at 22 pixels.
			if (dgvValues.Columns.Count >= 4) {
				var cols = dgvValues.Columns;
				cols[smcColCellRef].AutoSizeMode = DataGridViewAutoSizeColumnMode.ColumnHeader;
				cols[smcColName].AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;
				cols[smcColButton].Width = 22;
				cols[smcColValue].AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
			}
		}

		/// <summary>
		/// The first pass walks backwards so that removing a row does not shift indices it has yet
		/// to visit. It drops rows whose definition is deselected or whose name is missing from the
		/// active collection. The second pass appends a row for each selected definition not yet
		/// shown. Rows that stay keep whatever the user has edited.
		/// </summary>
		private void zzUpdateGridRows(cRecordType ovRecordType, cLayout ovSelectedLayout)
		{
			cColumnDef columnDef;
			Collection cols;
			DataGridViewRow row;

			// Record types with custom layouts take their columns from the selected layout;
			// otherwise they use their own columns.
			if (ovRecordType.HasCustomLayouts) {
				cols = ovSelectedLayout.Columns;
			} else {
				cols = ovRecordType.Columns;
			}

			for (int i = dgvValues.RowCount - 1; i >= 0; i--) {
				row = dgvValues.Rows[i];
				columnDef = (cColumnDef)row.Tag;
				if (!columnDef.IsSelected | !cols.Contains(columnDef.Name)) {
					dgvValues.Rows.Remove(row);
				}
			}

			System.Collections.IEnumerator enumerator = default;
			try {
				enumerator = cols.GetEnumerator();
				while (enumerator.MoveNext()) {
					columnDef = (cColumnDef)enumerator.Current;
					var colDef = columnDef;
					if (colDef.IsSelected && !zzGridRowExists(columnDef)) {
						// The values fill the checkbox, name and value columns in that order; the
						// image column shows its column image.
						dgvValues.Rows.Add(new object[] {
							colDef.IsCellRef,
							colDef.Caption,
							colDef.Value
						});
						DataGridViewRow gridRow = dgvValues.Rows[dgvValues.Rows.Count - 1];
						// zzColumnValues and zzGridRowExists both find the definition through this
						// Tag.
						gridRow.Tag = columnDef;
						gridRow.Cells[smcColButton].ToolTipText = "Click to select a cell in Excel";
					}
				}
			} finally {
				if (enumerator is IDisposable) {
					((IDisposable)enumerator).Dispose();
				}
			}
			zzResizeGridColumns();
		}

		/// <summary>
		/// Scans every row and matches the Tag by reference identity, not by name, reading it
		/// through late binding.
		/// </summary>
		private bool zzGridRowExists(cColumnDef ovCol)
		{
			System.Collections.IEnumerator enumerator = default;
			try {
				enumerator = dgvValues.Rows.GetEnumerator();
				while (enumerator.MoveNext()) {
					cColumnDef col = (cColumnDef)NewLateBinding.LateGet(RuntimeHelpers.GetObjectValue(enumerator.Current), (Type)null, "Tag", new object[] {
					}, (string[])null, (Type[])null, (bool[])null);
					if ((object)ovCol == (object)col) {
						return true;
					}
				}
			} finally {
				if (enumerator is IDisposable) {
					((IDisposable)enumerator).Dispose();
				}
			}
			return false;
		}

		private void zzHideGridSelection()
		{
			DataGridViewCellStyle gridStyle = dgvValues.DefaultCellStyle;
			gridStyle.SelectionBackColor = Color.FromKnownColor(KnownColor.Highlight);
			gridStyle.SelectionForeColor = Color.FromKnownColor(KnownColor.HighlightText);
		}

		/// <summary>
		/// This only changes text color and clears the selection; the grid stays editable. IIf
		/// evaluates both colors before choosing one.
		/// </summary>
		private void zzEnableGrid(bool bvEnabled)
		{
			Color objColor = (Color)Interaction.IIf(bvEnabled, Color.FromKnownColor(KnownColor.ControlText), Color.FromKnownColor(KnownColor.GrayText));
			dgvValues.ForeColor = objColor;
			dgvValues.ColumnHeadersDefaultCellStyle.ForeColor = objColor;
			if (!bvEnabled) {
				dgvValues.ClearSelection();
			}
		}

		/// <summary>
		/// Header clicks have row -1 and are ignored. The cell's current text is the starting
		/// address offered to the SelectCell handler. Only a SS_Success result stores the fixed-up
		/// address. The value cell is selected whatever the outcome.
		/// </summary>
		private void dgvValues_CellClick(object sender, DataGridViewCellEventArgs e)
		{
			DataGridViewRow row;
			DataGridViewComboBoxCell cboCell;
			string address;
			if (e.RowIndex >= 0 && e.ColumnIndex == dgvValues.Columns[smcColButton].Index) {
				row = dgvValues.Rows[e.RowIndex];
				cboCell = (DataGridViewComboBoxCell)row.Cells[smcColValue];
				address = cboCell.Value.ToString();
				ReturnCode rc=default(ReturnCode);
				this.SelectCell?.Invoke(ref address, "Please select the input cell for " + (row.Cells[smcColName].Value.ToString() + "."), ref rc);
				if (rc == ReturnCode.SS_Success) {
					address = cCellRef.FixupCellReference(address, smDestinationCellAddress);
					zzHandleNewComboBoxItem(cboCell, address);
				}
				cboCell.Selected = true;
			}
		}

		/// <summary>
		/// The edited text is added to the shared items before commit, because a combo cell's value
		/// must be one of its items.
		/// </summary>
		private void dgvValues_CellValidating(object sender, DataGridViewCellValidatingEventArgs e)
		{
			if (e.ColumnIndex == dgvValues.Columns[smcColValue].Index) {
				zzHandleNewComboBoxItem(dgvValues.CurrentCell, Conversions.ToString(e.FormattedValue));
			}
		}

		/// <summary>
		/// Trims the value and ignores it if empty. It adds the value to the shared list if missing
		/// and sets the cell to the list's entry. The cell Tag keeps the last value checked, so
		/// validation runs only on a change. For example, typing " B2 " stores "B2" and sets the
		/// checkbox from the handler. Entering "B2" again skips the event.
		/// </summary>
		private void zzHandleNewComboBoxItem(DataGridViewCell ovCell, string svValue)
		{
			DataGridViewComboBoxColumn cboCol = (DataGridViewComboBoxColumn)dgvValues.Columns[smcColValue];
			if (ovCell.ColumnIndex == cboCol.Index) {
				string str = Strings.Trim(svValue);
				if (!string.IsNullOrEmpty(str)) {
					DataGridViewComboBoxCell.ObjectCollection cells = cboCol.Items;
					if (!cells.Contains(str)) {
						cells.Add(str);
					}
					ovCell.Value = RuntimeHelpers.GetObjectValue(cells[cells.IndexOf(str)]);
					if (!object.Equals(RuntimeHelpers.GetObjectValue(ovCell.Value), RuntimeHelpers.GetObjectValue(ovCell.Tag))) {
						ovCell.OwningRow.Cells[smcColCellRef].Value = zzIsValidCellReference(str);
						ovCell.Tag = RuntimeHelpers.GetObjectValue(ovCell.Value);
					}
				}
			}
		}

		private bool zzIsValidCellReference(string svAddress)
		{
			bool blValid=default(bool);
			// With no subscriber, blValid stays false and the checkbox is cleared.
			ValidateCellReference?.Invoke(svAddress, ref blValid);
			return blValid;
		}

		private void dgvValues_EditingControlShowing(object sender, DataGridViewEditingControlShowingEventArgs e)
		{
			DataGridViewComboBoxColumn cboCell = (DataGridViewComboBoxColumn)dgvValues.Columns[smcColValue];
			ComboBox cbo;
			// DisplayIndex can stand for the column index because AllowUserToOrderColumns is
			// false. DropDown style lets the user type addresses that are not in the list.
			if (dgvValues.CurrentCellAddress.X == cboCell.DisplayIndex) {
				cbo = (ComboBox)e.Control;
				if (cbo != null) {
					cbo.DropDownStyle = ComboBoxStyle.DropDown;
				}
			}
		}

		private void dgvValues_Enter(object sender, EventArgs e)
		{
			zzHideGridSelection();
		}

		/// <summary>
		/// MyDataGridView raises this on Enter in the last row, before its EndEdit, so the
		/// uncommitted text is added to the list first. Cells outside the value column are ignored
		/// downstream.
		/// </summary>
		private void dgvValues_EnterPressed()
		{
			DataGridViewCell cell = dgvValues.CurrentCell;
			zzHandleNewComboBoxItem(cell, Conversions.ToString(cell.GetEditedFormattedValue(cell.RowIndex, DataGridViewDataErrorContexts.Formatting)));
		}

		/// <summary>
		/// Making the selection colors match the normal colors hides the selection while the grid
		/// lacks focus; dgvValues_Enter restores them.
		/// </summary>
		private void dgvValues_Leave(object sender, EventArgs e)
		{
			DataGridViewCellStyle gridStyle = dgvValues.DefaultCellStyle;
			gridStyle.SelectionBackColor = gridStyle.BackColor;
			gridStyle.SelectionForeColor = gridStyle.ForeColor;
		}

		/// <summary>
		/// Any mouse press on the grid switches back to link mode and restores the normal text
		/// color.
		/// </summary>
		private void dgvValues_MouseDown(object sender, MouseEventArgs e)
		{
			rbLinkColumns.Checked = true;
			zzEnableGrid(true);
		}

		private void uiValues_Load(object sender, EventArgs e)
		{
			TableLayoutPanel1.Dock = DockStyle.Fill;
		}

		private void rbEntryGrid_Click(object sender, EventArgs e)
		{
			zzEnableGrid(false);
		}

		private void rbLinkColumns_Click(object sender, EventArgs e)
		{
			zzEnableGrid(true);
		}

	}
}

/*
 * Static helpers for a WinForms DataGridView: sizing columns to their content, copying grid text
 * to the clipboard, building text columns, coloring a row's type cell and selecting the first or
 * last row. AutosizeGridColumns measures each visible column by briefly switching it to AllCells
 * mode and then fixes that width. If the grid still has room, StretchLastVisibleColumn lets the
 * last visible column fill it. Copying selects every cell and takes the text the grid builds for
 * the clipboard; the without-heading variant drops the first line. Row selection acts only in
 * full-row mode and also selects the cell in the current column, or else the first visible one.
 */
namespace Lorrorio.CoreUI.Controls {
	using System;
	using System.Media;
	using System.Windows.Forms;
	using System.Drawing;
	using Lorrorio.Core;

	public class DataGridViewHelper {
		public static void AutosizeGridColumns(DataGridView dataGridView, int minWidth = 0, int additionalWidthAfterAutofit = 0) {
			if (dataGridView.Columns.Count == 0)
				return;

			var actualRequiredWidth = 0; // The accumulated width of the columns in autofit mode.

			// Determine the required width for all the columns.
			for (var i = 0; i < dataGridView.Columns.Count; i++) {
				if (dataGridView.Columns[i].Visible) {
					// In AllCells mode the grid computes the content width; reading Width and then
					// switching back to None keeps that measured value as a fixed width.
					dataGridView.Columns[i].AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;
					var width = dataGridView.Columns[i].Width;
					dataGridView.Columns[i].AutoSizeMode = DataGridViewAutoSizeColumnMode.None;
					// Example: minWidth 60 and a measured 45 give 60, and
					// additionalWidthAfterAutofit 8 makes it 68.
					dataGridView.Columns[i].Width = minWidth > width ? minWidth : width;
					if (additionalWidthAfterAutofit > 0)
						dataGridView.Columns[i].Width += additionalWidthAfterAutofit;
					actualRequiredWidth += dataGridView.Columns[i].Width;
				} else
					dataGridView.Columns[i].Width = dataGridView.Columns[i].MinimumWidth;
			}

			// Stretches only when the grid exceeds the summed widths by more than 10, e.g. a grid
			// of 500 with columns of 485 stretches, with 492 it doesn't.
			if (dataGridView.Width > actualRequiredWidth + 10)
				StretchLastVisibleColumn(dataGridView);
		}

		public static void CopyEntireGrid(DataGridView grid) {
			// An empty grid beeps instead of copying.
			if (grid.Rows.Count < 1) {
				SystemSounds.Beep.Play();
				return;
			}

			CopyEntireGridEx(grid);
		}

		// Assumes grid.Rows.Count > 0.
		static void CopyEntireGridEx(DataGridView grid) {
			try {
				// GetClipboardContent covers only selected cells, so everything is selected first.
				grid.SelectAll();
				CopyToClipboard(GetSelectedContentWithHeading(grid));
			} catch (Exception ex) {
				// Failures are reported here rather than thrown to the caller.
				Messaging.HandleUnexpected(ex, new object[] { "Could not copy the selection to the clipboard." });
			}
		}

		public static string GetSelectedContentWithHeading(DataGridView grid) {
			return grid.GetClipboardContent().GetText();
		}

		public static string GetSelectedContentWithoutHeading(DataGridView grid) {
			var text = GetSelectedContentWithHeading(grid);
			if (string.IsNullOrEmpty(text))
				return text;

			// Cuts everything up to and including the first line break, e.g. "A\tB\r\n1\t2"
			// becomes "1\t2".
			var i = text.IndexOf(Environment.NewLine);
			text = text.Substring(i + Environment.NewLine.Length);
			return text;
		}

		public static void CopyToClipboard(object copyItem) {
			Clipboard.SetText(Convert.ToString(copyItem));
		}

		public static void StretchLastVisibleColumn(DataGridView grid) {
			var c = GetLastVisibleColumn(grid);
			if (c < 0)
				return;

			// Fill mode makes this column take the grid's remaining width.
			grid.Columns[c].AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
		}

		public static int GetFirstVisibleColumn(DataGridView dataGridView) {
			if (dataGridView.Columns.Count == 0)
				return -1;

			// Columns enumerate in index order, so the first visible one found has the lowest
			// index.
			foreach (DataGridViewColumn c in dataGridView.Columns)
				if (c.Visible)
					return c.Index;

			// Columns exist but all are hidden.
			Log.Warning("There are no visible columns", "dataGridView", dataGridView.Name);
			return -1;
		}

		static int GetLastVisibleColumn(DataGridView dataGridView) {
			if (dataGridView.Columns.Count == 0)
				return -1;

			// Scanning from the end makes the first visible hit the last visible column.
			for (var i = dataGridView.Columns.Count - 1; i >= 0; i--)
				if (dataGridView.Columns[i].Visible)
					return i;

			Log.Warning("There are no visible columns", "dataGridView", dataGridView.Name);
			return -1;
		}

		public static DataGridViewTextBoxColumn CreateColumn(string name, int minWidth, float weight, bool isHidden = false) {
			// FillWeight only takes effect once a column is in Fill mode, as
			// StretchLastVisibleColumn sets.
			var newColumn = new DataGridViewTextBoxColumn {
				Name = name,
				HeaderText = name,
				HeaderCell = { Style = { Alignment = DataGridViewContentAlignment.BottomLeft } },
				DefaultCellStyle = { WrapMode = DataGridViewTriState.False },
				MinimumWidth = minWidth,
				FillWeight = weight,
				SortMode = DataGridViewColumnSortMode.NotSortable,
				Resizable = DataGridViewTriState.True,
				Visible = !isHidden
			};
			return newColumn;
		}
		public static DataGridViewTextBoxColumn CreateColumnRight(string name, int minWidth, float weight) {
			var c = CreateColumn(name, minWidth, weight);
			// Only the cell alignment changes; the header keeps the bottom-left alignment from
			// CreateColumn.
			c.DefaultCellStyle.Alignment = DataGridViewContentAlignment.TopRight;
			return c;
		}
		/// <summary>
		/// The int overloads cast the weight to float and invert visible into isHidden, so visible
		/// false gives a hidden column.
		/// </summary>
		public static DataGridViewTextBoxColumn CreateColumn(string name, int width, int preferWeight = 100, bool visible = true) { return CreateColumn(name, width, (float)preferWeight, !visible); }
		public static DataGridViewTextBoxColumn CreateColumnRight(string name, int width, int preferWeight) { return CreateColumnRight(name, width, (float)preferWeight); }

		public static void SetTypeColor(DataGridViewRow row, string column) {
			var cell = row.Cells[column];
			var style = cell.Style;

			// Any other value leaves both styles unchanged.
			switch (Convert.ToString(cell.Value)) {
				case "Error":
				case "Exception":
					style.BackColor = Color.Red;
					style.ForeColor = Color.White;
					break;
				case "Information":
					// Only Information also colors the text of the whole row, not just this cell.
					row.DefaultCellStyle.ForeColor = Color.Green;
					style.BackColor = Color.Green;
					style.ForeColor = Color.White;
					break;
				case "Warning":
					style.BackColor = Color.Yellow;
					style.ForeColor = Color.Black;
					break;
				case "Action":
					style.BackColor = Color.Blue;
					style.ForeColor = Color.White;
					break;
			}
		}

		public static void SelectFirstRow(DataGridView dataGridView) {
			if (!IsFullRowSelect(dataGridView))
				return;

			if (dataGridView.Rows.Count == 0)
				return;

			var columnIndex = GetColumnIndexForRowSelection(dataGridView);
			var row = dataGridView.Rows[0];
			row.Selected = true;

			// -1 means no visible column was found, so only the row is selected.
			if (columnIndex >= 0)
				row.Cells[columnIndex].Selected = true;
		}

		public static void SelectLastRow(DataGridView dataGridView) {
			if (!IsFullRowSelect(dataGridView))
				return;

			var rows = dataGridView.Rows.Count;
			if (rows == 0)
				return;

			var columnIndex = GetColumnIndexForRowSelection(dataGridView);
			// The last row has index rows - 1, e.g. 5 rows selects index 4.
			var row = dataGridView.Rows[rows - 1];
			row.Selected = true;

			if (columnIndex >= 0)
				row.Cells[columnIndex].Selected = true;
		}

		static int GetColumnIndexForRowSelection(DataGridView dataGridView) {
			// With no current cell, the first visible column is used, which is -1 when none is
			// visible.
			var columnIndex = dataGridView.CurrentCell?.ColumnIndex;
			if (columnIndex == null)
				columnIndex = GetFirstVisibleColumn(dataGridView);
			return columnIndex.Value;
		}

		public static bool IsFullRowSelect(DataGridView dataGridView) {
			return dataGridView.SelectionMode == DataGridViewSelectionMode.FullRowSelect;
		}
	}
}

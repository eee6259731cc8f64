/*
 * Shows log entries in a grid as they are written. StartListening subscribes AddLine to
 * Log.AfterWriteEntry; AddLine moves the call onto the UI thread, starts a new row colour band
 * when more than 850 ms have passed since the previous entry, and zzAddLineToGrid splits the
 * tab-separated text into the twelve columns built by zzInitUI. zzSearchForText and the seek
 * handlers share one search state: nmMatchingCells, imiCurrentMatch and imnTotalMatches. The
 * tracing checkbox and State.IsTracing update each other, and the toolbar buttons clear, copy,
 * autosize and delete the log, or pause and resume listening.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Drawing;
using Lorrorio.Core;

namespace Lorrorio.CoreUI.Monitoring {

	public partial class ucLogMonitor : UserControl {

		#region Properties

		/// <summary>
		/// Guards StartListening and StopListening, so AddLine is never added to
		/// Log.AfterWriteEntry twice and never removed when it was not added.
		/// </summary>
		private bool bmListening;
		/// <summary>
		/// Set when the control is built, so the gap before the first entry is measured from
		/// construction.
		/// </summary>
		int mLastTickCount = Environment.TickCount;

		/// <summary>
		/// First colour of the batch cycle; zzGetNextColor returns to it after LightYellow.
		/// </summary>
		Color mStartingBackColor = Color.White;
		/// <summary>
		/// Back colour given to each new row; only zzNewBatchDetected changes it.
		/// </summary>
		Color mCurrentRowColor = Color.White;

		#endregion

		#region Search

		//A list of cells whose text matches the given target
		List<DataGridViewCell> nmMatchingCells = new List<DataGridViewCell>();

		//The current 'selected' match in nmMatchingCells
		int imiCurrentMatch;

		//Total number of matches
		int imnTotalMatches;

		//The column the user right-clicked on to open the context menu.
		//May be hidden or resized at any time so store a reference for future use.
		DataGridViewColumn mClickedCol;

		/// <summary>
		/// Indexes follow the order in which zzInitUI adds columns, which is also the tab-separated
		/// field order read by zzAddLineToGrid; Message (10) is the column shown as "Info".
		/// </summary>
		private static class col {
			public const int Time = 0;
			public const int Domain = 1;
			public const int Machine = 2;
			public const int User = 3;
			public const int Type = 4;
			public const int Application = 5;
			public const int Assembly = 6;
			public const int Module = 7;
			public const int Method = 8;
			public const int Line = 9;
			public const int Message = 10;
			public const int State = 11;
		}

		#endregion

		#region Init

		/// <summary>
		/// InitializeComponent must run first, because zzInitUI configures the grid, checkbox and
		/// link that it creates.
		/// </summary>
		public ucLogMonitor() {
			this.InitializeComponent();
			zzInitUI();
		}

		private void zzInitUI() {
			this.chkIsTracing.Checked = State.IsTracing;
			State.TracingStateChanged += zzTracingStateChanged;
			this.linkOpenLogFile.Text = Log.FileName;

			this.dgvLog.AllowUserToAddRows = false;
			this.dgvLog.AllowUserToDeleteRows = false;
			this.dgvLog.AllowUserToOrderColumns = false;
			this.dgvLog.AllowUserToResizeColumns = true;
			this.dgvLog.AllowUserToResizeRows = true;
			this.dgvLog.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.None;
			this.dgvLog.AutoSizeRowsMode = DataGridViewAutoSizeRowsMode.AllCells;
			this.dgvLog.BackgroundColor = this.mCurrentRowColor;
			this.dgvLog.ClipboardCopyMode = DataGridViewClipboardCopyMode.EnableAlwaysIncludeHeaderText;
			this.dgvLog.Dock = DockStyle.Fill;
			this.dgvLog.MultiSelect = true;
			this.dgvLog.SelectionMode = DataGridViewSelectionMode.CellSelect;
			this.dgvLog.StandardTab = true;
			this.dgvLog.ScrollBars = ScrollBars.Both;
			this.dgvLog.ReadOnly = true;
			this.dgvLog.RowHeadersVisible = false;

			// Clearing first leaves exactly these twelve columns, in the field order that
			// zzAddLineToGrid relies on.
			DataGridViewColumnCollection lvcols = this.dgvLog.Columns;
			lvcols.Clear();
			lvcols.Add(zzColumn("Time", 70, 1));
			// Domain, Machine and User start hidden; mnuShowAllColumns makes them visible again.
			lvcols.Add(zzHiddenColumn("Domain", 2, 1f));
			lvcols.Add(zzHiddenColumn("Machine", 2, 1f));
			lvcols.Add(zzHiddenColumn("User", 2, 1));
			lvcols.Add(zzColumn("Type", 45, 5));
			lvcols.Add(zzColumn("Application", 75, 10));
			lvcols.Add(zzColumnRight("Assembly", 75, 50));
			lvcols.Add(zzColumn("Module", 50, 20));
			lvcols.Add(zzColumn("Method", 100, 60));
			lvcols.Add(zzColumn("Line", 2, 1));
			lvcols.Add(zzColumn("Info", 100, 100));
			lvcols.Add(zzColumn("State", 25, 20));
		}

		/// <summary>
		/// FillWeight only takes effect if a column's autosize mode becomes Fill; with the grid set
		/// to None, MinimumWidth and manual resizing decide the widths.
		/// </summary>
		private DataGridViewTextBoxColumn zzColumn(string svName, int ivMinWidth, float fvWeight) {
			return new DataGridViewTextBoxColumn {
				Name = svName,
				HeaderText = svName,
				HeaderCell = { Style = { Alignment = DataGridViewContentAlignment.BottomLeft } },
				DefaultCellStyle = { WrapMode = DataGridViewTriState.False },
				MinimumWidth = ivMinWidth,
				FillWeight = fvWeight,
				SortMode = DataGridViewColumnSortMode.NotSortable,
				Resizable = DataGridViewTriState.True
			};
		}

		private DataGridViewTextBoxColumn zzHiddenColumn(string svName, int ivMinWidth, float fvWeight) {
			DataGridViewTextBoxColumn col = zzColumn(svName, ivMinWidth, fvWeight);
			col.Visible = false;
			return col;
		}

		private DataGridViewTextBoxColumn zzColumnRight(string svName, int ivMinWidth, float fvWeight) {
			DataGridViewTextBoxColumn col = zzColumn(svName, ivMinWidth, fvWeight);
			col.DefaultCellStyle.Alignment = DataGridViewContentAlignment.TopRight;
			return col;
		}

		#endregion

		#region Handling the grid autoscrolling

		/// <summary>
		/// Called from zzNewBatchDetected; when called off the UI thread, Invoke runs
		/// btnAutosize_Click on the UI thread and blocks until it finishes.
		/// </summary>
		public void AutoResizeGridColumns() {
			//If we are being called from the thread that Log already has a reference to
			if (this.InvokeRequired) {
				this.Invoke(new EventHandler(this.btnAutosize_Click));
				return;
			}

			this.btnAutosize_Click(null, null);
		}

		public void AddLine(Object sender, StringEventArgs e){
			//If we are being called from the thread that Log already has a reference to
			if (this.InvokeRequired) {
				this.Invoke(new EventHandler<StringEventArgs>(this.AddLine), new Object[] { sender, e });
				return;
			}

			// The unchecked subtraction survives TickCount wrapping: last = int.MaxValue - 100 and
			// now = int.MinValue + 900 give 1001, which is more than 850, so a new batch starts.
			if (unchecked(Environment.TickCount - this.mLastTickCount) > 850) {
				this.zzNewBatchDetected();
			}

			// Updated after the check, so the gap is measured between consecutive entries.
			this.mLastTickCount = Environment.TickCount;

			this.zzAddLineToGrid(e.Text);
		}

		/// <summary>
		/// The text needs at least 11 tab-separated fields (indexes 0 to 10); a twelfth field
		/// becomes State, which is empty when absent.
		/// </summary>
		private void zzAddLineToGrid(string text) {
			string[] items = text.Split(Convert.ToChar("\t"));
			string errMsg = items.Length > 11 ? items[11] : "";
			int row = this.dgvLog.Rows.Add(
				items[0], //time
				items[1], //domain
				items[2], //machine
				items[3], //user
				items[4], //type
				items[5], //application
				items[6], //assembly
				items[7], //module
				this.ExtractMethodName(items[8]), //method
				items[9], //line
				items[10], //message
				errMsg //state
			);

			DataGridViewRow dr = this.dgvLog.Rows[row];
			dr.DefaultCellStyle.BackColor = this.mCurrentRowColor;
			// Rows whose Type field ends with "Exception" get red text on top of the batch colour.
			if (items[4].EndsWith("Exception"))
				dr.DefaultCellStyle.ForeColor = Color.Red;

			// If the grid has focus, the user's position is left alone; otherwise the current cell
			// moves to the new row, which scrolls it into view.
			if (this.ActiveControl != this.dgvLog)
				this.dgvLog.CurrentCell = dr.Cells[0];
		}

		/// <summary>
		/// Returns the text between the first space and the first '('. For example, "Void
		/// Run(Int32)" gives start 5, '(' at 8, length 3, so "Run". With no '(' the length is
		/// negative, Substring throws, and the input is returned unchanged.
		/// </summary>
		private string ExtractMethodName(string fullyQualifiedMethod) {
			try {
					int startIndex = fullyQualifiedMethod.IndexOf(' ') + 1;
					int length = fullyQualifiedMethod.IndexOf('(') - startIndex;
					return fullyQualifiedMethod.Substring(startIndex, length);
			}
			catch {
				return fullyQualifiedMethod;
			}
		}

		/// <summary>
		/// Moves to the next colour and autosizes the columns so they fit the earlier rows.
		/// </summary>
		private void zzNewBatchDetected() {
			this.mCurrentRowColor = this.zzGetNextColor(this.mCurrentRowColor);
			this.AutoResizeGridColumns();
		}

		/// <summary>
		/// Cycles White, LightBlue, LightGray, LightGreen, LightYellow, then back to White; any
		/// other colour also resets to the start.
		/// </summary>
		private Color zzGetNextColor(Color current) {
			if (current == mStartingBackColor) {
				return Color.LightBlue;
			}
			else if (current == Color.LightBlue) {
				return Color.LightGray;
			}
			else if (current == Color.LightGray) {
				return Color.LightGreen;
			}
			else if (current == Color.LightGreen) {
				return Color.LightYellow;
			}
			else {
				return this.mStartingBackColor;
			}
		}

		#endregion

		#region Public API

		public void ShowFind() {
			this.zzBeginSearchforText();
		}

		/// <summary>
		/// On success the button offers Pause; if subscribing throws, the exception is logged and
		/// bmListening stays false.
		/// </summary>
		public void StartListening() {
			if (this.bmListening) return;

			try {
				Log.AfterWriteEntry += this.AddLine;
				this.bmListening = true;
				this.btnPlayPause.Image = Lorrorio.CoreUI.Properties.Resources.Pause;
				this.btnPlayPause.Text = "&Pause";
			}
			catch (Exception ex) {
				Log.Exception(ex);
			}
		}

		/// <summary>
		/// Mirrors StartListening: removes AddLine and switches the button to Resume.
		/// </summary>
		public void StopListening() {
			if (!this.bmListening) return;

			try {
				Log.AfterWriteEntry -= this.AddLine;
				this.bmListening = false;
				this.btnPlayPause.Image = Lorrorio.CoreUI.Properties.Resources.Play;
				this.btnPlayPause.Text = "&Resume";
			}
			catch (Exception ex) {
				Log.Exception(ex);
			}
		}

		#endregion

		#region General UI events

		private void dgvLog_CellContentClick(object sender, DataGridViewCellEventArgs e) {
			this.dgvLog.AutoResizeColumns();
		}

		/// <summary>
		/// The grid is cleared after the delete so it no longer shows entries from the removed
		/// file.
		/// </summary>
		private void btnDeleteLog_Click(object sender, EventArgs e) {
			Lorrorio.Core.Utility.Files.SafeKill(Log.FileName);

			//Ensure this ucLog reflects the deleted log file
			this.ClearGrid();
			Ctl.SelectedWithFocus(this.findScroller1);
		}

		/// <summary>
		/// Resets the search state to "no match selected" (-1), shows 0 of 0, and drops the
		/// highlighted cells along with the rows.
		/// </summary>
		private void ClearGrid() {
			this.dgvLog.Rows.Clear();
			this.nmMatchingCells.Clear();
			this.imnTotalMatches = 0;
			this.imiCurrentMatch = -1;
			this.findScroller1.UpdateMatches(0, this.imnTotalMatches);
			this.dgvLog.AutoResizeColumns();
		}

		private void btnClearGrid_Click(object sender, EventArgs e) {
			this.ClearGrid();
		}

		private void btnPlayPause_Click(object sender, EventArgs e) {
			if (this.bmListening) {
				this.StopListening();
			}
			else {
				this.StartListening();
			}
		}

		private void btnFindInGrid_Click(object sender, EventArgs e) {
			try{
				this.zzBeginSearchforText();
			}
			catch (Exception ex) {
				Messaging.HandleUnexpected(ex);
			}
		}
		#endregion

		#region Search stuff

		//Shows the UI for user to enter search text, and do a search
		private void zzBeginSearchforText() {
			this.zzShowHideFindBar(true);
			// Searches at once with whatever text is already in the find box, so the highlights
			// are restored when the bar reopens.
			this.zzSearchForText(this.findScroller1.Text);
		}

		//Do the search for the given text
		private void zzSearchForText(string svTarget) {
			// Old highlights are removed before new ones are collected. Afterwards imiCurrentMatch
			// is zero-based and points at the last match: with 3 matches, cell [2] is selected, "3
			// of 3" is shown, and the index ends at 2. With none, it ends at -1.
			this.zzClearMatchingGridCells();
			this.zzGetAllMatchingGridCells(svTarget);

			this.imiCurrentMatch = this.imnTotalMatches = this.nmMatchingCells.Count();

			if (this.imiCurrentMatch > 0) {
				this.zzSelectCell(this.nmMatchingCells[this.imiCurrentMatch - 1]);
			}
			this.findScroller1.UpdateMatches(imiCurrentMatch, imnTotalMatches);
			this.imiCurrentMatch--;
		}

		private void zzShowHideFindBar(bool bvShow) {
			// The bar is shown or hidden by sizing its table row (21 pixels, absolute, in the
			// designer) to the control's height or to 0.
			int rowIndex = this.tlpMain.GetRow(this.findScroller1);
			RowStyle rs = this.tlpMain.RowStyles[rowIndex];

			if (bvShow) {
				rs.Height = this.findScroller1.Height;
				Ctl.SelectedWithFocus(this.findScroller1);
			}
			else {
				rs.Height = 0;
			}
		}

		//Get a list of cells that have text that match the given target text
		private void zzGetAllMatchingGridCells(string svTarget) {
			// Null or empty text leaves the list empty, so the total becomes 0.
			if (String.IsNullOrEmpty(svTarget)) return;

			foreach (DataGridViewRow row in this.dgvLog.Rows) {
				foreach (DataGridViewCell cell in row.Cells) {
					// Case-insensitive ordinal substring match over every cell of every row,
					// including cells in hidden columns.
					if (cell.Value.ToString().IndexOf(svTarget, StringComparison.OrdinalIgnoreCase) >= 0) {
						this.nmMatchingCells.Add(cell);
						// Each cell's own style overrides its row's batch colour until
						// zzClearMatchingGridCells resets it.
						cell.Style.BackColor = Color.Orange;
					}
				}
			}
		}

		//Clears the background colour of all matching cells, and selects none
		private void zzClearMatchingGridCells() {
			this.dgvLog.ClearSelection();
			// Each highlighted cell's back colour is set to the grid's default cell back colour.
			foreach (var cell in this.nmMatchingCells) cell.Style.BackColor = this.dgvLog.DefaultCellStyle.BackColor;
			this.nmMatchingCells.Clear();
		}

		//Selects and scrolls to the matching cell
		private void zzSelectCell(DataGridViewCell ovCell){
			ovCell.Selected = true;
			// Setting CurrentCell scrolls the grid to the match.
			this.dgvLog.CurrentCell = ovCell;
		}

		#endregion

		#region Search UI events

		private void findScroller1_Close(object sender, EventArgs e) {
			this.zzShowHideFindBar(false);
		}


		private void findScroller1_SeekPrevious(object sender, EventArgs e) {
			this.zzSeekPrevious();
		}

		/// <summary>
		/// Moves back through the matches and wraps from the first to the last. At index 0 or -1
		/// with 3 matches, it goes to index 2 and shows "3 of 3".
		/// </summary>
		private void zzSeekPrevious() {
			try {
				if (this.imnTotalMatches < 1) {
					System.Media.SystemSounds.Beep.Play();
					return;
				}
				else if (this.imiCurrentMatch <= 0) {
					this.imiCurrentMatch = this.imnTotalMatches - 1;
				}
				else {
					this.imiCurrentMatch--;
				}

				this.zzSelectCell(this.nmMatchingCells[this.imiCurrentMatch]);
				this.findScroller1.UpdateMatches(this.imiCurrentMatch + 1, this.imnTotalMatches);
			}
			catch (Exception ex) {
				Messaging.HandleUnexpected(ex);
			}
		}


		private void findScroller1_SeekNext(object sender, EventArgs e) {
			this.zzSeekNext();
		}

		/// <summary>
		/// Moves forward and wraps from the last match to the first; right after a search the index
		/// is on the last match, so Next selects the first.
		/// </summary>
		private void zzSeekNext() {
			try {
				if (this.imnTotalMatches < 1) {
					System.Media.SystemSounds.Beep.Play();
					return;
				}
				else if (this.imiCurrentMatch >= this.imnTotalMatches - 1) {
					this.imiCurrentMatch = 0;
				}
				else {
					this.imiCurrentMatch++;
				}

				this.zzSelectCell(this.nmMatchingCells[this.imiCurrentMatch]);
				this.findScroller1.UpdateMatches(this.imiCurrentMatch + 1, this.imnTotalMatches);
			}
			catch (Exception ex) {
				Messaging.HandleUnexpected(ex);
			}
		}


		/// <summary>
		/// Each text change repeats the whole search over all rows.
		/// </summary>
		private void findScroller1_TextChanged(object sender, EventArgs e) {
			this.zzSearchForText(this.findScroller1.Text);
		}

		#endregion

		private void LogMonitor_Load(object sender, EventArgs e) {
			this.tlpMain.Dock = DockStyle.Fill;
		}

		private void btnAutosize_Click(object sender, EventArgs e){
			this.dgvLog.AutoResizeColumns();
		}

		private void btnCopyAll_Click(object sender, EventArgs e) {
			// An empty grid copies nothing and beeps instead.
			if (this.dgvLog.Rows.Count > 0) {
				try {
					// SelectAll replaces the user's selection; the copy includes header text
					// because of ClipboardCopyMode.
					this.dgvLog.SelectAll();
					Clipboard.SetDataObject(this.dgvLog.GetClipboardContent());
				}
				catch (Exception ex) {
					Messaging.HandleUnexpected(ex, "Could not copy the selection to the clipboard.");
				}
			}
			else {
				System.Media.SystemSounds.Beep.Play();
			}
		}

		private void chkIsTracing_CheckedChanged(object sender, EventArgs e) {
			// This handler and zzTracingStateChanged keep the two in step; setting Checked to its
			// current value raises no CheckedChanged, which ends the round trip.
			State.IsTracing = this.chkIsTracing.Checked;
		}

		private void zzTracingStateChanged(object sender, BooleanEventArgs e) {
			this.chkIsTracing.Checked = e.Value;
		}

		private void linkOpenLogFile_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e) {
			Lorrorio.Core.Utility.OS.Shell(Log.FileName);
		}

		/// <summary>When navigating left or right, scroll to that column (tab can be captured anywhere)</summary>
		private void dgvLog_KeyDown(object sender, KeyEventArgs e) {
			// Left and Right make the current cell's column the first one shown.
			switch (e.KeyCode) {
				case Keys.Left:
				case Keys.Right:
					// CurrentCell is null when the grid has no rows.
					if (this.dgvLog.CurrentCell == null) break;
					this.dgvLog.FirstDisplayedScrollingColumnIndex = this.dgvLog.CurrentCell.ColumnIndex;
					break;
			}
		}

		/// <summary>
		/// Only a right-click opens the column menu; the column is stored because the menu item is
		/// clicked later.
		/// </summary>
		private void dgvLog_ColumnHeaderMouseClick(object sender, DataGridViewCellMouseEventArgs e) {
			if (e.Button != MouseButtons.Right) return;

			//Capture a reference to the column that was clicked on.
			this.mClickedCol = this.dgvLog.Columns[e.ColumnIndex];

			string colName = Lorrorio.Core.Utility.Str.Quote(this.mClickedCol.HeaderText, "\"");
			// Item 0 is mnuHideSelectedColumns, per the designer's AddRange order.
			this.contextMenu.Items[0].Text = "&Hide " + colName;

			this.contextMenu.Show(Control.MousePosition);
		}

		private void mnuShowAllColumns_Click(object sender, EventArgs e) {
			foreach (DataGridViewColumn col in this.dgvLog.Columns) col.Visible = true;
		}

		private void mnuHideSelectedColumns_Click(object sender, EventArgs e) {
			// Hides the column captured by the header right-click that opened the menu.
			this.mClickedCol.Visible = false;
		}
	}
}

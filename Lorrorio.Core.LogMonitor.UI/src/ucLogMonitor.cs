using Lorrorio.Core.LogMonitor.Notifications;
using Lorrorio.CoreUI;
using Lorrorio.CoreUI.Controls;
using Lorrorio.CoreUI.UserControls.Menus;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Media;
using System.Windows.Forms;
using Log = Lorrorio.Core.Log;
using Messaging = Lorrorio.CoreUI.Messaging;
using Lorrorio.Coreless.Log;
using Lorrorio.Coreless;


namespace Lorrorio.Core.LogMonitor
{
	internal partial class ucLogMonitor : UserControl
	{
		private LogMonitor mLogMonitor;
		private const int mcBatchInterval = 850; //number of milliseconds after which it will consider subsequent entries to be a new batch.
		#region Grid Batching
		private DateTime mPreviousEntryTimeStamp = DateTime.MinValue;
		private Color mStartingBackColor = Color.White;
		private Color mCurrentBatchColor = Color.White;
		#endregion

		private const int mcNone = -1;

		private int mStaticSubscriptionCount = 0;  //tracker for debugging purposes
		private int mLogsAddedSubscriptionCount = 0;  //tracker for debugging purposes

		#region Global State (across all watched log files)
			private string mLastSelectedFile = Lorrorio.Core.Log.FilePath; //Last selected, not necessarily validated.			
		#endregion

		#region Operational State (for current session)
			private bool mListening = false;
			/// <summary>
			/// A 0-based index into mMatchingCells. The find bar is always given this value plus
			/// one.
			/// </summary>
			private int mCurrentMatch;
			private int mTotalMatches;
			#region Grid Autoscroll
				private bool mIsAutoscrolling = true;
			#endregion
			#region Find
				private List<DataGridViewCell> mMatchingCells = new List<DataGridViewCell>();
			#endregion
		#endregion

		#region Window States & Containers
			private DataGridViewColumn mClickedCol; //Store the column where clicked for context menu actions.
		#endregion

		#region Intelligent Autosizing
			private int mLastInteraction;
			private int RowCount {
				get { return dgvLog.Rows.Count; }
			}
			private Timer mInteractionsTimer = new Timer();
		#endregion


		#region Init

			public ucLogMonitor()
			{
				InitializeComponent();
				InitUI();
				SubscribeToStaticEvents();
			}
			~ucLogMonitor()
			{
				UnsubscribeFromStaticEvents();
			}

			private void SubscribeToStaticEvents()
			{
				//The following are static event that need to be cleared on Disposal, or else the LogGUI is never Disposed.
				Lorrorio.Core.State.TracingStateChanged += OnTracingStateChanged;  //called on UI thread
				Lorrorio.Core.Log.FilePathChanged += Log_FilePathChanged;  //called on UI thread
				mStaticSubscriptionCount++;
				// More than one subscription would mean each event is handled twice.
				if (mStaticSubscriptionCount > 1) Lorrorio.CoreUI.Messaging.DeveloperAlert("Subscribed to static log events " + mStaticSubscriptionCount + " times.");
			}

			private void UnsubscribeFromStaticEvents()
			{
				Lorrorio.Core.State.TracingStateChanged -= OnTracingStateChanged;  //called on UI thread
				Lorrorio.Core.Log.FilePathChanged -= Log_FilePathChanged;  
				mStaticSubscriptionCount--;
			}


			private void InitUI()
			{
				chkIsTracing.Checked = Lorrorio.Core.State.IsTracing;
				InitAutoScroll();
				InitFileBrowser();


				dgvLog.AllowUserToAddRows = false;
				dgvLog.AllowUserToDeleteRows = false;
				dgvLog.AllowUserToOrderColumns = false;
				dgvLog.AllowUserToResizeColumns = true;
				dgvLog.AllowUserToResizeRows = true;
				dgvLog.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.None;  //we manually call Resize when appropriate
				dgvLog.AutoSizeRowsMode = DataGridViewAutoSizeRowsMode.DisplayedCells;  //since rows display on a timer, they should automatically resize as they are returned.
				dgvLog.BackgroundColor = mCurrentBatchColor;  //this will cause serial rows to appear in alternating colors so you can tell when you've switche batches.
				dgvLog.ClipboardCopyMode = DataGridViewClipboardCopyMode.EnableAlwaysIncludeHeaderText;
				dgvLog.MultiSelect = true;  //allows ctrl/shift clicks to select multiple cells you can use for copying.
				dgvLog.SelectionMode = DataGridViewSelectionMode.CellSelect;
				dgvLog.StandardTab = true;  //allows you to tab through fields.
				dgvLog.ScrollBars = ScrollBars.Both;  //allows horizontal scrolling
				dgvLog.ReadOnly = true;
				dgvLog.RowHeadersVisible = false;  //prevents the arrow from being displayed to the left of the selected row.  You can still see what is selected by the highlighted cells.


				// This column order must match the value order in AddEntryToGrid and the indexes
				// used by EnforceMaxColWidth.
				DataGridViewColumnCollection columns = dgvLog.Columns;
				columns.Clear();

				columns.Add(DataGridViewHelper.CreateColumn(LogColumns.Time.Key, width: 70));
				AddMultiUserColumn(columns, LogColumns.Domain.Key);
				AddMultiUserColumn(columns, LogColumns.Machine.Key);
				AddMultiUserColumn(columns, LogColumns.User.Key);
				columns.Add(DataGridViewHelper.CreateColumn(LogColumns.Type.Key, width: 45, preferWeight: 5));
				columns.Add(DataGridViewHelper.CreateColumn(LogColumns.Application.Key, width: 75, preferWeight: 10));
				columns.Add(DataGridViewHelper.CreateColumnRight(LogColumns.Assembly.Key, 75, preferWeight: 50));
				columns.Add(DataGridViewHelper.CreateColumn(LogColumns.Class.Key, width: 50, preferWeight: 20));
				columns.Add(DataGridViewHelper.CreateColumn(LogColumns.Method.Key, width: 100, preferWeight: 60));
				columns.Add(DataGridViewHelper.CreateColumn(LogColumns.Line.Key, width: 2, preferWeight: 1));
				columns.Add(DataGridViewHelper.CreateColumn(LogColumns.Message.Key, width: 100, preferWeight: 100));
				columns.Add(DataGridViewHelper.CreateColumn(LogColumns.State.Key, width: 25, preferWeight: 20));  //testing variations in sizes, but since these should never be seen under normal circumstances should probably reduce.
				

			}




			private void Log_FilePathChanged(object sender, EventArgs e)
			{
				Log.TraceConsumeEvent(Name,null,nameof(Log_FilePathChanged),null,nameof(Log.FilePath) ,Log.FilePath, nameof(mLastSelectedFile),mLastSelectedFile);
				// Follows the new path only while yesterday's daily file is shown. A file the user
				// picked by hand stays loaded.
				if (CurrentlyWatchingYesterdaysLog()) LoadLogFile(Log.FilePath);  //Calling set_Text does not raise the FileChanged event.
			}

			private bool CurrentlyWatchingYesterdaysLog()
			{
				var yesterday = DailyLogger.GetLogFileNameForDate(DateTime.Today.AddDays(-1));
				yesterday = Utility.Files.QualifyPath(yesterday, iLog.Folder);
				// This is an exact, case-sensitive string match against the fully qualified path
				// of yesterday's file.
				return (txtOpenLogFile.Text.Trim() == yesterday);
			}

			private void AddMultiUserColumn(DataGridViewColumnCollection columns, string columnName)
			{
				// The Domain, Machine and User columns start visible only when the user's domain
				// name equals the machine name.
				columns.Add(
					DataGridViewHelper.CreateColumn(columnName, width: 2, preferWeight: 1, visible: Environment.UserDomainName == Environment.MachineName)
				);
			}

			private void InitFileBrowser()
			{
				txtOpenLogFile.Width = 400;
				txtOpenLogFile.Text = mLastSelectedFile;

				string ext = DailyLogger.DefaultLogFilePattern;
				txtOpenLogFile.AvailableFilters = "Log Files (" + ext + ")|" + ext + "|All Files (*.*)|*.*";

				txtOpenLogFile.Enter += txtOpenLogFile_Enter;
				txtOpenLogFile.Leave += txtOpenLogFile_Leave;
				txtOpenLogFile.FileChanged += txtOpenLogFile_FileChanged;
			}

			private void txtOpenLogFile_Enter(object sender, EventArgs e)
			{
				// Delete stays disabled while the path box has focus, so it never acts on a path
				// that is still being typed.
				btnDeleteLog.Enabled = false;
			}

			private void txtOpenLogFile_Leave(object sender, EventArgs e)
			{
				btnDeleteLog.Enabled = true;
			}

			private void txtOpenLogFile_FileChanged(object sender, EventArgs e)
			{
				Log.TraceConsumeEvent(txtOpenLogFile, nameof(txtOpenLogFile_FileChanged));  
				if (!ValidateLogFileUi()) return;
				LoadLogFile(SelectedFile);
			}

			/// <summary>
			/// Loads the specified log file.  
			/// </summary>
			/// <param name="path"></param>
			public void LoadLogFile(string path)
			{
				Log.Trace(path);  //path may be null here.
				ClearGrid();
				Initialize(path);  //can handle nulls
				// Setting a timestamp instead of mcNone makes the timer resize the columns 1500 ms
				// after loading and only then start autoscrolling.
				mLastInteraction = Utility.IntervalTracker.UnsignedTickCount;  //reassert resizing
			}


			private bool ValidateLogFileUi()
			{
				if (SelectedLogFileIsValid) return true;
				return PromptToRestoreFileBeingWatched();
			}

			private bool PromptToRestoreFileBeingWatched()
			{
				var msg = "The file you selected is not valid. Would you like to view the active log now?";
				DialogResult response = Messaging.AuditMessage(msg, MessageBoxIcon.Question);
				if (DialogResult.No == response)
				{
					Ctl.SelectedWithFocus(txtOpenLogFile);
					return false;
				}
				// Restores the previously loaded path and returns true so the caller reloads it.
				txtOpenLogFile.Text = mLastSelectedFile;
				return true;
			}

			private bool IsFormatValid(string path)
			{
				string headers = File.ReadLines(path).FirstOrDefault();  //Read the first line only.
				if (string.IsNullOrEmpty(headers)) return false;  //empty file might just not have headers yet.
				// Twelve tab-separated header fields match the twelve grid columns. A file that is
				// missing, empty or has no header line is rejected.
				return ((headers.Split('\t').Count() == 12));  //Is safer than checking against the header list since we don't have 100% knowledge of that list from older versions.
			}


			private void InteractionTimer_Click(object sender, EventArgs e)
			{
				try
				{
					// mcNone means the settle period is over, so every tick just follows the last
					// row when autoscroll is on.
					if (mLastInteraction == mcNone)
					{
						AutoScrollViewPort(nameof(InteractionTimer_Click));  //no delay required for this one.
						return;
					}

					// Waits until 1500 ms have passed since the last interaction. With a 1300 ms
					// timer, the resize lands on the first or second tick after that.
					if (((Utility.IntervalTracker.UnsignedTickCount - mLastInteraction) & int.MaxValue) < 1500) return;
					ResizeGridColumns();
					// From here on, ticks only autoscroll until an interaction or a file load sets
					// a timestamp again.
					mLastInteraction = mcNone;  //we don't want to autoscroll anymore.
				}
				catch (Exception ex)
				{
					Log.Exception(ex);

				}
			}

		#endregion

		#region LogMonitor Initialization

		private void Initialize(string path)
			{
				// Detaching from the old monitor first keeps its LogsAdded entries out of the grid
				// once a different file is shown.
				DetachHandler();
				if (mLogMonitor != null) mLogMonitor.Dispose();
				
				mLastSelectedFile = path;
				txtOpenLogFile.Text = path;  //If this fails, we need no error notification.
				mLogMonitor = new LogMonitor(path);
				// The handler is attached before AppendExistingAndStartListening so any entries
				// that call raises reach the grid.
				AttachHandler();
				mLogMonitor.AppendExistingAndStartListening();
				if (!mListening) mLogMonitor.StopListening();  //paused, or not started yet: the existing lines only.
			}

			private void AttachHandler()
			{
				mLogMonitor.LogsAdded += OnLogsAdded;
				mLogsAddedSubscriptionCount++;
				// The count drops only in DetachHandler, so a value above one means a previous
				// monitor is still attached.
				if (mLogsAddedSubscriptionCount > 1) Lorrorio.CoreUI.Messaging.DeveloperAlert("Subscribed to the LogsAdded event " + mLogsAddedSubscriptionCount + " times.");
			}

			private void DetachHandler()
			{
				if (mLogMonitor == null) return;
				mLogMonitor.LogsAdded -= OnLogsAdded;
				mLogsAddedSubscriptionCount--;
			}

		#endregion

		#region Events From "Heartbeat"

		public void AutoResizeGridColumns()
		{
			// May be called off the UI thread, for example by the batch detection or by external
			// callers.
			if (InvokeRequired)
			{
				Invoke(new EventHandler(btnAutosize_Click));
				return;
			}
			btnAutosize_Click(null, null);
		}

			private void OnLogsAdded(object sender, LogEventArgs e)
			{
				if (InvokeRequired)
				{
					// Entries may arrive from another thread. Invoke runs this handler on the UI
					// thread and blocks the caller until the rows are added.
					Invoke(new EventHandler<LogEventArgs>(OnLogsAdded), sender, e);
					return;
				}

				foreach (var entry in e.Logs)
				{
						AddLogRecordToGrid(entry);
				}
			}

			private void AddLogRecordToGrid(LogRecord entry)
			{
				DataGridViewRow row = AddEntryToGrid(entry);
				FormatRowColor(row);
			}

		#endregion

		#region Autoscroll

		private void InitAutoScroll()
			{
				chkAutoScroll.Checked = mIsAutoscrolling;
				chkAutoScroll.CheckedChanged += chkAutoScroll_CheckedChanged;
			}

			private void SetAutoscrollCheckboxState(bool isChecked)
			{
				// Without detaching, setting Checked would raise CheckedChanged, and
				// ToggleAutoScroll would flip the value straight back.
				chkAutoScroll.CheckedChanged -= chkAutoScroll_CheckedChanged;  //so we don't generate a useless event.
				chkAutoScroll.Checked = isChecked;
				chkAutoScroll.CheckedChanged += chkAutoScroll_CheckedChanged;
			}


			private void AutoScrollViewPort(string source)
			{
				if (IsAutoscrolling) dgvLog.CurrentCell = AutoscrollCell;
			}

			private bool IsAutoscrolling
			{
				get
				{
					return mIsAutoscrolling;
				}
				set
				{
					// Returning early on an unchanged value keeps the checkbox handler and this
					// setter from bouncing each other.
					if (value == mIsAutoscrolling) return; //short circuit
					mIsAutoscrolling = value;
					SetAutoscrollCheckboxState(value);  //keeps them in sync.
					AutoScrollViewPort(nameof(IsAutoscrolling) + " setter");
				}
			}


			private DataGridViewCell AutoscrollCell
			{
				get
				{
					// On an empty grid this returns null, and assigning null to CurrentCell just
					// clears the current cell.
					if (RowCount <= 0) return null;

					return dgvLog.Rows[dgvLog.Rows.Count - 1].Cells[0];
				}
			}

		#endregion

		public string SelectedFile { get { return txtOpenLogFile.Text; } }
		private bool SelectedLogFileIsValid { get { return LogFileIsValid(SelectedFile); } }

			private bool LogFileIsValid(string path)
			{
				if (string.IsNullOrEmpty(path)) return false;
				if (!File.Exists(path)) return false;
				return IsFormatValid(path);
			}

			private DataGridViewRow AddEntryToGrid(LogRecord entry)
			{
				int row = dgvLog.Rows.Add(new object[]
				{
					entry.Time,  //Note that this column is set to no-autosizing because different cultures use different time formats.  We would otherwise need to measure what the size would be for the string before adding this cell.
					entry.Domain,
					entry.Machine,
					entry.User,
					entry.Type,
					entry.Application,
					entry.Assembly,
					entry.Module,
					entry.Method,
					entry.Line,
					entry.Message,
					entry.State,
				});

				CheckTimingForBatchChange(entry);
				return dgvLog.Rows[row];
			}

			private void CheckTimingForBatchChange(LogRecord entry)
			{
				DateTime entryTimeStamp;
				if (!DateTime.TryParse(entry.Time, out entryTimeStamp))
				{
					Messaging.DeveloperAlert("Could not parse the time stamp " + Utility.Str.Quote(entry.Time, "\""));
					return;
				}

				// The first parsed entry always starts a new batch because the previous stamp
				// begins at DateTime.MinValue. Example: entries at 10:00:00.100 and 10:00:01.000
				// are 900 ms apart, which exceeds 850, so the second one gets the next colour and
				// the columns are resized.
				if ((entryTimeStamp - mPreviousEntryTimeStamp).TotalMilliseconds > mcBatchInterval) zzNewBatchDetected();  //interval in milliseconds
				mPreviousEntryTimeStamp = entryTimeStamp;
			}

			private void FormatRowColor(DataGridViewRow row)
			{
				row.DefaultCellStyle.BackColor = mCurrentBatchColor;

			
				DataGridViewHelper.SetTypeColor(row, LogColumns.Type.Key);  //We need to pick up on the Subscriptions a little better in this control.
			}

			private void zzNewBatchDetected()
			{
				mCurrentBatchColor = zzGetNextColor(mCurrentBatchColor);
				AutoResizeGridColumns();
			}

			private Color zzGetNextColor(Color current)
			{
				// Cycles White, LightBlue, LightGray, LightGreen, LightYellow, then back to White.
				// Any colour outside this list restarts the cycle at the starting colour.
				if (current == mStartingBackColor) return Color.LightBlue;
				if (current == Color.LightBlue) return Color.LightGray;
				if (current == Color.LightGray) return Color.LightGreen;
				if (current == Color.LightGreen) return Color.LightYellow;
				return mStartingBackColor;
			}

		#region Find

		public void ShowFind()
		{
			zzBeginSearchforText();
		}

		#endregion


		#region Public Methods

		internal void StartListening()
		{
			if (mListening) return;
			mLogMonitor.StartListening();
			SetListeningState(true);
		}

		internal void AppendExistingAndStartListening()
		{
			// The mListening guard keeps a second call from starting another timer. LoadLogFile has
			// already loaded the existing lines.
			if (mListening) return;
			mLogMonitor.StartListening();

			SetListeningState(true);
			// With mcNone, autoscroll begins on the first tick instead of waiting out the 1500 ms
			// settle period.
			mLastInteraction = mcNone;  //so we don't have to wait before autoscroll kicks in.
			
			//We're going to start a timer for setting the autosize and autoscroll when new data is added.
			//This is at the end because we may have issues with _handle disposal if we kick this off sooner.
			mInteractionsTimer = new Timer();
			mInteractionsTimer.Interval = 1300;  //1.3 secs
			mInteractionsTimer.Tick += InteractionTimer_Click;
			mInteractionsTimer.Start();
		}

		internal void StopListening()
		{
			if (!mListening) return;
			mLogMonitor.StopListening();
			SetListeningState(false);
		}

		#endregion

		#region UI Event Handling

		#region Internal Controls

		private void SetListeningState(bool state)
			{
				mListening = state;

				if (mListening)
				{
					btnPlayPause.Image = global::Lorrorio.Core.LogMonitor.Properties.Resources.Pause;
					btnPlayPause.Text = "&Pause";
				}
				else
				{
					btnPlayPause.Image = global::Lorrorio.Core.LogMonitor.Properties.Resources.Play;
					btnPlayPause.Text = "&Resume";
				}
			}

			/// <summary>
			/// This doesn't need to be an unsubscribable event because there is no indication that the clicking would be ongoing after Dispose.
			/// </summary>
			private void dgvLog_CellContentClick(object sender, DataGridViewCellEventArgs e)
			{
				ResizeGridColumns();
			}

			private void btnDeleteLog_Click(object sender, EventArgs e)
			{
				if (!SelectedLogFileIsValid)
				{
					Lorrorio.CoreUI.Messaging.DeveloperAlert("Cannot delete an invalid file.");
					return;
				}
				// Only the file and the grid are affected. The listening state and the loaded path
				// are left as they are.
				Utility.Files.SafeKill(SelectedFile);
				ClearGrid();
				Ctl.SelectedWithFocus(findScroller1);  //just to put the control somewhere to give focus after deleting the button that was clicked.
			}

			private void ClearGrid()
			{
				// The find bar's TextChanged re-runs the search with empty text. That clears the
				// highlighted cells and the match list before the rows are removed.
				findScroller1.Text = "";  //to insure event gets fired.
				findScroller1.UpdateMatches(0, 0);

				dgvLog.Rows.Clear();
				ResizeGridColumns();
			}

			private void btnClearGrid_Click(object sender, EventArgs e)
			{
				ClearGrid();
			}

			private void btnPlayPause_Click(object sender, EventArgs e)
			{
				if (mListening)
				{
					StopListening();
					return;
				}
				StartListening();
			}


		#region Find

		private void btnFindInGrid_Click(object sender, EventArgs e)
			{
				try
				{
					zzBeginSearchforText();
				}
				catch (Exception ex)
				{
					Messaging.HandleUnexpected(ex);
				}
			}

			private void zzBeginSearchforText()
			{
				zzShowHideFindBar(true);
				zzSearchForText(findScroller1.Text);
			}

			private void zzSearchForText(string target)
			{
				//Note that all the cell backgrounds will be reset to color on the first search since those colors aren't stored in this dll.
				zzClearMatchingGridCells();
				zzGetAllMatchingGridCells(target);

				//Everytime we search, we want to highlight the first and last (to start off), regardless of what is selected.
				mCurrentMatch = mTotalMatches = mMatchingCells.Count();
				if (mCurrentMatch > 0) zzSelectCell(mMatchingCells[--mCurrentMatch]);
				findScroller1.UpdateMatches(mCurrentMatch + 1, mTotalMatches);
			}

			private void zzShowHideFindBar(bool show)
			{
				int row = tlpMain.GetRow(findScroller1);
				var rowStyle = tlpMain.RowStyles[row];

				findScroller1.Visible = show;
				if (show)
				{
					rowStyle.Height = findScroller1.Height;
					Ctl.SelectedWithFocus(findScroller1);
					return;
				}
				// A zero-height row collapses the find bar inside tlpMain. The designer gives this
				// row an absolute height of 21.
				rowStyle.Height = 0;
			}

			private void zzGetAllMatchingGridCells(string target)
			{
				// An empty target finds nothing, so the count becomes zero and the previous
				// highlights stay cleared.
				if (string.IsNullOrEmpty(target)) return;

				foreach (DataGridViewRow row in dgvLog.Rows)
				{
					foreach (DataGridViewCell cell in row.Cells)
					{
						// Hidden columns are skipped, so matches in them are neither counted nor
						// highlighted.
						if (!cell.Visible) continue;  //no point in matching text on something that is hidden.
						var cellVal = Convert.ToString(cell.Value);
						if (cellVal.IndexOf(target, StringComparison.OrdinalIgnoreCase) >= 0)
						{
							mMatchingCells.Add(cell);
							cell.Style.BackColor = Color.Orange;
						}
					}
				}
			}

			private void zzClearMatchingGridCells()
			{
				dgvLog.ClearSelection();
				Color defaultColor = dgvLog.DefaultCellStyle.BackColor;
				foreach (DataGridViewCell cell in mMatchingCells)
				{
					cell.Style.BackColor = defaultColor;
				}
				mMatchingCells.Clear();
			}

			private void zzSelectCell(DataGridViewCell cell)
			{
				cell.Selected = true;
				dgvLog.CurrentCell = cell;
			}

			private void findScroller1_Close(object sender, EventArgs e)
			{
				zzClearMatchingGridCells();
				zzShowHideFindBar(false);
			}

			private void findScroller1_SeekPrevious(object sender, EventArgs e)
			{
				AcknowledgeInteraction(nameof(findScroller1_SeekPrevious));
				zzSeekPrevious();
			}


			private void zzSeekPrevious()
			{
				try
				{
					if (mTotalMatches < 1)
					{
						System.Media.SystemSounds.Beep.Play();
						return;
					}

					// Wraps from the first match to the last.
					if (mCurrentMatch <= 0)
					{
						mCurrentMatch = mTotalMatches - 1; //wrap back up
					}
					else
					{
						mCurrentMatch--;
					}
					zzSelectCell(mMatchingCells[mCurrentMatch]);
					findScroller1.UpdateMatches(mCurrentMatch + 1, mTotalMatches);
				}
				catch (Exception ex)
				{
					Messaging.HandleUnexpected(ex);
				}
			}


			private void findScroller1_SeekNext(object sender, EventArgs e)
			{
				AcknowledgeInteraction(nameof(findScroller1_SeekNext));
				zzSeekNext();
			}

			private void zzSeekNext()
			{
				try
				{
					if (mTotalMatches < 1)
					{
						System.Media.SystemSounds.Beep.Play();
						return;
					}

					// Wraps from the last match back to the first match.
					if (mCurrentMatch >= mTotalMatches - 1)
					{
						mCurrentMatch = 0; //wrap to top
					}
					else
					{
						mCurrentMatch++;
					}
					zzSelectCell(mMatchingCells[mCurrentMatch]);
					findScroller1.UpdateMatches(mCurrentMatch + 1, mTotalMatches);
				}
				catch (Exception ex)
				{
					Messaging.HandleUnexpected(ex);
				}
			}


			private void findScroller1_TextChanged(object sender, EventArgs e)
			{
				AcknowledgeInteraction(nameof(findScroller1_TextChanged));
				zzSearchForText(findScroller1.Text);
			}

		#endregion

			/// <summary>
			/// This doesn't need to be an unsubscribable event because there is no indication that the clicking would be ongoing after Dispose.
			/// </summary>
			private void btnAutosize_Click(object sender, EventArgs e)
			{
				ResizeGridColumns();
			}

			private void ResizeGridColumns()
			{
				try
				{
					// Only the displayed rows are measured. Width caps are applied afterwards: 300
					// for Assembly and 800 for Class and Method.
					dgvLog.AutoResizeColumns(DataGridViewAutoSizeColumnsMode.DisplayedCells);
					EnforceMaxColWidth(LogColumns.Assembly.Value, 300);
					EnforceMaxColWidth(LogColumns.Class.Value);
					EnforceMaxColWidth(LogColumns.Method.Value);
				}
				catch 
				{
					//We don't care about any of this.
				}
			}

			/// <summary>
			/// The index comes from the LogColumns Value, which must match the column order set in
			/// InitUI.
			/// </summary>
			private void EnforceMaxColWidth(int index, int max = 800)
			{
				var col = dgvLog.Columns[index];
				if (col.Width > max) col.Width = max;
			}

			private void btnCopyAll_Click(object sender, EventArgs e)
			{
				dgvLog.CopyEntireGrid();
			}


			private void chkIsTracing_CheckedChanged(object sender, EventArgs e)
			{
				Log.Trace();
				Lorrorio.Core.State.IsTracing = chkIsTracing.Checked;
			}

		#endregion

		#endregion

		#region External Events

		private void OnTracingStateChanged(object sender, BooleanEventArgs e)
			{
				Log.TraceConsumeEvent(Name, nameof(OnTracingStateChanged));
				chkIsTracing.Checked = e.Value;
			}

		#endregion

		#region Back to internal UI events

			private void dgvLog_KeyDown(object sender, KeyEventArgs e)
			{
				if (dgvLog.CurrentCell == null) return;
				switch (e.KeyCode)
				{
					case Keys.Left:
						// Brings the current cell's column to the left edge so horizontal arrow
						// keys keep it in view.
						dgvLog.FirstDisplayedScrollingColumnIndex = dgvLog.CurrentCell.ColumnIndex;
						break;
					case Keys.Right:
						dgvLog.FirstDisplayedScrollingColumnIndex = dgvLog.CurrentCell.ColumnIndex;
						break;
					default:
						break;
				}
			}

			public void SeekToPreviousException()
			{
				try
				{
					if (RowCount <= 0) return;

					// The search starts one row above the current cell, so the current row itself
					// is never matched.
					int i = 0;
					i = dgvLog.CurrentCell.RowIndex - 1;
					for (; i >= 0; i--)
					{
						if (RowHasException(i, out var cell))
						{
							IsAutoscrolling = false;
							zzSelectCell(cell);
							return;
						}
					}

					// After the loop, i is always -1, so the prompt appears whenever no earlier
					// exception exists. Answering Yes jumps back to the last row.
					if ((i <= 0) && (DialogResult.Yes == new ReachedFirstExceptionInLogWindowNotificationMessage(this).Show()))
						zzSelectCell(AutoscrollCell);
					

				}
				catch (Exception ex)
				{
					Messaging.HandleUnexpected(ex);
				}
			}

			private bool RowHasException(int rowIndex, out DataGridViewCell cell)
			{
				cell = dgvLog.Rows[rowIndex].Cells[LogColumns.Type.Key];
				// The match is exact and case-sensitive on the Type cell's text.
				return cell.Value.ToString().Equals("Exception");
			}

			private void dgvLog_ColumnHeaderMouseClick(object sender, DataGridViewCellMouseEventArgs e)
			{
				if (e.Button != MouseButtons.Right) return; //only want right click in this case.			

				mClickedCol = dgvLog.Columns[e.ColumnIndex];

				//NOTE:  Current selection may not be the correct thing to affect or may be empty in this case.
				//replace the items that do not apply to columns
				var headerName = Utility.Str.Quote(mClickedCol.HeaderText, "\"");
				// Items are addressed by position: 0 is Hide, 1 is Show User, 3 is the separator
				// and 4 is Autoscroll. Reordering the menu in the designer breaks these indexes.
				contextMenu.Items[0].Text = "&Hide " + headerName;
				// Show User is offered only while the User column is hidden.
				contextMenu.Items[1].Visible = Utility.General.Not(IsUserColumnVisible);

				//display context menu
				((ToolStripMenuItem)contextMenu.Items[4]).Checked = IsAutoscrolling;
				contextMenu.Show(Control.MousePosition);
			}

			private bool IsUserColumnVisible
			{
				get { return dgvLog.Columns[LogColumns.User.Key].Visible; }
			}

			private void mnuUserColumns_Click(object sender, EventArgs e)
			{
				dgvLog.Columns[LogColumns.User.Key].Visible = true;
			}

			private void mnuShowAllColumns_Click(object sender, EventArgs e)
			{
				foreach (DataGridViewColumn col in dgvLog.Columns) col.Visible = true;
			}

			private void mnuHideSelectedColumns_Click(object sender, EventArgs e)
			{
				mClickedCol.Visible = false;
			}

			private void dgvLog_MouseClick(object sender, MouseEventArgs e)
			{
				AcknowledgeInteraction(nameof(dgvLog_MouseClick));
				if (!IsValidRightClick(e)) return;

				new DataGridViewContextMenu(dgvLog).Show();
			}

			private bool IsValidRightClick(MouseEventArgs e)
			{
				if (e.Button != MouseButtons.Right) return false;

				var hitTest = dgvLog.HitTest(e.X, e.Y);
				// Header and empty-area clicks give a negative row index and get no menu.
				if (hitTest.RowIndex < 0) return false;  //if they didnt' right click on a cell, we don't want to do anything.

				var gridCell = dgvLog.Rows[hitTest.RowIndex].Cells[hitTest.ColumnIndex];
				// A right click inside an existing multi-cell selection keeps that selection.
				// Otherwise the clicked cell becomes current, so the menu acts on it.
				if (!dgvLog.SelectedCells.Contains(gridCell)) dgvLog.CurrentCell = gridCell;  //forces the grid to reflect what you're specifying the menu for.
				AcknowledgeInteraction(nameof(IsValidRightClick));
				return true;
			}


		#endregion


		#region Autosize / Autoscroll

			private void AcknowledgeInteraction(string source)
			{
				mLastInteraction = Utility.IntervalTracker.UnsignedTickCount;
				// Any interaction that leaves the current cell off the last row turns autoscroll
				// off. The new timestamp also delays the next automatic resize by 1500 ms.
				if (dgvLog.CurrentCell != AutoscrollCell) IsAutoscrolling = false;
			}



			private void mnuAutoscroll_Click(object sender, EventArgs e)
			{
				ToggleAutoScroll("Context Menu");
			}

			private void chkAutoScroll_CheckedChanged(object sender, EventArgs e)
			{
				ToggleAutoScroll("Check Box");
			}

			private void ToggleAutoScroll(string source)
			{
				IsAutoscrolling = !IsAutoscrolling;  //Setter handles syncing the checkboxes.
			}


		#endregion
	}
}

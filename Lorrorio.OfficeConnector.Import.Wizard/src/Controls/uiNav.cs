/*
 * Shows the import wizard's six steps as a stacked column of labels that works as a clickable
 * navigator, colouring each label as current, available or unavailable. The state is two flag
 * values, the current step and the set of allowed steps, and zzSetLabelState reads both whenever a
 * label is repainted. A click on an allowed label sets CurrentStep, which runs zzValidateMove so
 * BeforeNavigate listeners can cancel or redirect the move, then stores the step, recolours all
 * labels and raises AfterNavigate. Labels map to steps through their Name, and mouse enter and
 * leave swap hover colours in and out for available steps that are not current. Initialize sets
 * both values without events and sizes the rows; the constructor calls it only after
 * InitializeComponent and the default colours.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using Lorrorio.Core;
using Lorrorio.CoreUI;

namespace Lorrorio.OC.Import.Wizard.Controls
{
	/// <summary>
	/// A container reads CurrentStep and ValidSteps, changes ValidSteps as steps become reachable,
	/// and listens to BeforeNavigate and AfterNavigate to follow or veto the user's moves.
	/// </summary>
	[global::Microsoft.VisualBasic.CompilerServices.DesignerGenerated()]internal class ucNav : UserControl
	{
				//UserControl overrides dispose to clean up the component list.
		[DebuggerNonUserCode()]protected override void Dispose(bool disposing)
		{
			// The finally makes base.Dispose run even if disposing the components throws.
			try {
				if (disposing && components != null) {
					components.Dispose();
				}
			} finally {
				base.Dispose(disposing);
			}
		}

				//Required by the Windows Form Designer
		private IContainer components;

				//NOTE: The following procedure is required by the Windows Form Designer
				//It can be modified using the Windows Form Designer.  
				//Do not modify it using the code editor.
		[DebuggerStepThrough()]private void InitializeComponent()
		{
			this.TableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
			this.lblTypeOfImport = new System.Windows.Forms.Label();
			this.lblTypeOfData = new System.Windows.Forms.Label();
			this.lblParentRecord = new System.Windows.Forms.Label();
			this.lblCustomLayout = new System.Windows.Forms.Label();
			this.lblColumns = new System.Windows.Forms.Label();
			this.lblValues = new System.Windows.Forms.Label();
			this.TableLayoutPanel1.SuspendLayout();
			this.SuspendLayout();
			//
			//TableLayoutPanel1
			//
			this.TableLayoutPanel1.ColumnCount = 1;
			this.TableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100.0f));
			this.TableLayoutPanel1.Controls.Add(this.lblTypeOfImport, 0, 0);
			this.TableLayoutPanel1.Controls.Add(this.lblTypeOfData, 0, 1);
			this.TableLayoutPanel1.Controls.Add(this.lblParentRecord, 0, 2);
			this.TableLayoutPanel1.Controls.Add(this.lblCustomLayout, 0, 3);
			this.TableLayoutPanel1.Controls.Add(this.lblColumns, 0, 4);
			this.TableLayoutPanel1.Controls.Add(this.lblValues, 0, 5);
			this.TableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Top;
			this.TableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
			this.TableLayoutPanel1.Margin = new System.Windows.Forms.Padding(0);
			this.TableLayoutPanel1.Name = "TableLayoutPanel1";
			this.TableLayoutPanel1.RowCount = 6;
			this.TableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 25.0f));
			this.TableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 25.0f));
			this.TableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 25.0f));
			this.TableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 25.0f));
			this.TableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 25.0f));
			this.TableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 25.0f));
			this.TableLayoutPanel1.Size = new System.Drawing.Size(188, 153);
			this.TableLayoutPanel1.TabIndex = 0;
			//
			//lblTypeOfImport
			//
			this.lblTypeOfImport.Anchor = AnchorStyles.Left | AnchorStyles.Right;
			this.lblTypeOfImport.Font = new System.Drawing.Font("Microsoft Sans Serif", 12.0f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
			this.lblTypeOfImport.Location = new System.Drawing.Point(0, 0);
			this.lblTypeOfImport.Margin = new System.Windows.Forms.Padding(0);
			this.lblTypeOfImport.Name = "lblTypeOfImport";
			this.lblTypeOfImport.Size = new System.Drawing.Size(188, 24);
			this.lblTypeOfImport.TabIndex = 0;
			this.lblTypeOfImport.Text = "Type of Import";
			this.lblTypeOfImport.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			//
			//lblTypeOfData
			//
			this.lblTypeOfData.Anchor = AnchorStyles.Left | AnchorStyles.Right;
			this.lblTypeOfData.Font = new System.Drawing.Font("Microsoft Sans Serif", 12.0f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
			this.lblTypeOfData.Location = new System.Drawing.Point(0, 25);
			this.lblTypeOfData.Margin = new System.Windows.Forms.Padding(0);
			this.lblTypeOfData.Name = "lblTypeOfData";
			this.lblTypeOfData.Size = new System.Drawing.Size(188, 24);
			this.lblTypeOfData.TabIndex = 0;
			this.lblTypeOfData.Text = "Type of Data";
			this.lblTypeOfData.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			//
			//lblParentRecord
			//
			this.lblParentRecord.Anchor = AnchorStyles.Left | AnchorStyles.Right;
			this.lblParentRecord.Font = new System.Drawing.Font("Microsoft Sans Serif", 12.0f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
			this.lblParentRecord.Location = new System.Drawing.Point(0, 50);
			this.lblParentRecord.Margin = new System.Windows.Forms.Padding(0);
			this.lblParentRecord.Name = "lblParentRecord";
			this.lblParentRecord.Size = new System.Drawing.Size(188, 24);
			this.lblParentRecord.TabIndex = 0;
			this.lblParentRecord.Text = "Parent Record";
			this.lblParentRecord.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			//
			//lblCustomLayout
			//
			this.lblCustomLayout.Anchor = AnchorStyles.Left | AnchorStyles.Right;
			this.lblCustomLayout.Font = new System.Drawing.Font("Microsoft Sans Serif", 12.0f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
			this.lblCustomLayout.Location = new System.Drawing.Point(0, 75);
			this.lblCustomLayout.Margin = new System.Windows.Forms.Padding(0);
			this.lblCustomLayout.Name = "lblCustomLayout";
			this.lblCustomLayout.Size = new System.Drawing.Size(188, 24);
			this.lblCustomLayout.TabIndex = 0;
			this.lblCustomLayout.Text = "Custom Layout";
			this.lblCustomLayout.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			//
			//lblColumns
			//
			this.lblColumns.Anchor = AnchorStyles.Left | AnchorStyles.Right;
			this.lblColumns.Font = new System.Drawing.Font("Microsoft Sans Serif", 12.0f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
			this.lblColumns.Location = new System.Drawing.Point(0, 100);
			this.lblColumns.Margin = new System.Windows.Forms.Padding(0);
			this.lblColumns.Name = "lblColumns";
			this.lblColumns.Size = new System.Drawing.Size(188, 24);
			this.lblColumns.TabIndex = 0;
			this.lblColumns.Text = "Columns";
			this.lblColumns.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			//
			//lblValues
			//
			this.lblValues.Anchor = AnchorStyles.Left | AnchorStyles.Right;
			this.lblValues.Font = new System.Drawing.Font("Microsoft Sans Serif", 12.0f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
			this.lblValues.Location = new System.Drawing.Point(0, 126);
			this.lblValues.Margin = new System.Windows.Forms.Padding(0);
			this.lblValues.Name = "lblValues";
			this.lblValues.Size = new System.Drawing.Size(188, 26);
			this.lblValues.TabIndex = 0;
			this.lblValues.Text = "Values";
			this.lblValues.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			//
			//uiNav
			//
			this.AutoScaleDimensions = new System.Drawing.SizeF(6.0f, 13.0f);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.BackColor = System.Drawing.SystemColors.Window;
			this.Controls.Add(this.TableLayoutPanel1);
			this.Margin = new System.Windows.Forms.Padding(0);
			this.Name = "uiNav";
			this.Size = new System.Drawing.Size(188, 175);
			this.TableLayoutPanel1.ResumeLayout(false);
			this.ResumeLayout(false);
		}
				/// <summary>
				/// e.Step may be changed by a listener to redirect the move; setting e.Cancel to true
				/// keeps the current step.
				/// </summary>
				internal delegate void BeforeNavigateEventHandler(object sender, BeforeNavigateEventArgs e);

		/// <summary>
		/// AfterNavigate carries no step in its arguments, so a listener reads CurrentStep on the
		/// sender to learn where the control moved.
		/// </summary>
		internal delegate void AfterNavigateEventHandler(object sender, EventArgs e);

		/// <summary>
		/// Unlike the six label properties, this setter attaches no handlers; the panel only holds
		/// the labels and has its rows resized by zzSetRowHeights.
		/// </summary>
		[global::System.Runtime.CompilerServices.AccessedThroughProperty("TableLayoutPanel1")] private TableLayoutPanel _TableLayoutPanel1;
		internal virtual TableLayoutPanel TableLayoutPanel1 {
			get { return _TableLayoutPanel1; }
			[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)] set { _TableLayoutPanel1 = value; }
		}

		[global::System.Runtime.CompilerServices.AccessedThroughProperty("lblTypeOfImport")] private Label _lblTypeOfImport;
		internal virtual Label lblTypeOfImport {
			get { return _lblTypeOfImport; }
			// Handlers are detached from the outgoing label before the new one is hooked, so a
			// replaced label stops driving the panel. All six labels share these three handlers
			// and are told apart by sender.
			[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)] set {
				EventHandler _mouseEnter1;
				EventHandler _mouseLeave1;
				EventHandler _click1;
				Label _labelValue1;
				// The assignments in InitializeComponent go through this setter, and that is when
				// each label's MouseEnter, MouseLeave and Click handlers get attached.
				_mouseEnter1 = Label1_MouseEnter;
				_mouseLeave1 = Label1_MouseLeave;
				_click1 = Label1_Click;
				_labelValue1 = _lblTypeOfImport;
				if (_labelValue1 != null) {
					// Removing with a freshly created delegate works because delegates compare
					// equal by target and method, so the handlers attached on an earlier set are
					// found.
					_labelValue1.MouseEnter -= _mouseEnter1;
					_labelValue1.MouseLeave -= _mouseLeave1;
					_labelValue1.Click -= _click1;
				}
				// A null value only detaches from the old label, leaving this step with no label
				// to drive it.
				_lblTypeOfImport = value;
				_labelValue1 = _lblTypeOfImport;
				if (_labelValue1 != null) {
					_labelValue1.MouseEnter += _mouseEnter1;
					_labelValue1.MouseLeave += _mouseLeave1;
					_labelValue1.Click += _click1;
				}
			}
		}

		[global::System.Runtime.CompilerServices.AccessedThroughProperty("lblTypeOfData")] private Label _lblTypeOfData;
		/// <summary>
		/// Follows the same detach-then-attach pattern as lblTypeOfImport, with the shared
		/// handlers.
		/// </summary>
		internal virtual Label lblTypeOfData {
			get { return _lblTypeOfData; }
			[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)] set {
				EventHandler _mouseEnter2;
				EventHandler _mouseLeave2;
				EventHandler _click2;
				Label _labelValue2;
				_mouseEnter2 = Label1_MouseEnter;
				_mouseLeave2 = Label1_MouseLeave;
				_click2 = Label1_Click;
				_labelValue2 = _lblTypeOfData;
				if (_labelValue2 != null) {
					_labelValue2.MouseEnter -= _mouseEnter2;
					_labelValue2.MouseLeave -= _mouseLeave2;
					_labelValue2.Click -= _click2;
				}
				_lblTypeOfData = value;
				_labelValue2 = _lblTypeOfData;
				if (_labelValue2 != null) {
					_labelValue2.MouseEnter += _mouseEnter2;
					_labelValue2.MouseLeave += _mouseLeave2;
					_labelValue2.Click += _click2;
				}
			}
		}

		[global::System.Runtime.CompilerServices.AccessedThroughProperty("lblParentRecord")] private Label _lblParentRecord;
		/// <summary>
		/// Same pattern as lblTypeOfImport.
		/// </summary>
		internal virtual Label lblParentRecord {
			get { return _lblParentRecord; }
			[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)] set {
				EventHandler _mouseEnter3;
				EventHandler _mouseLeave3;
				EventHandler _click3;
				Label _labelValue3;
				_mouseEnter3 = Label1_MouseEnter;
				_mouseLeave3 = Label1_MouseLeave;
				_click3 = Label1_Click;
				_labelValue3 = _lblParentRecord;
				if (_labelValue3 != null) {
					_labelValue3.MouseEnter -= _mouseEnter3;
					_labelValue3.MouseLeave -= _mouseLeave3;
					_labelValue3.Click -= _click3;
				}
				_lblParentRecord = value;
				_labelValue3 = _lblParentRecord;
				if (_labelValue3 != null) {
					_labelValue3.MouseEnter += _mouseEnter3;
					_labelValue3.MouseLeave += _mouseLeave3;
					_labelValue3.Click += _click3;
				}
			}
		}

		[global::System.Runtime.CompilerServices.AccessedThroughProperty("lblCustomLayout")] private Label _lblCustomLayout;
		/// <summary>
		/// Same pattern as lblTypeOfImport.
		/// </summary>
		internal virtual Label lblCustomLayout {
			get { return _lblCustomLayout; }
			[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)] set {
				EventHandler _mouseEnter4;
				EventHandler _mouseLeave4;
				EventHandler _click4;
				Label _labelValue4;
				_mouseEnter4 = Label1_MouseEnter;
				_mouseLeave4 = Label1_MouseLeave;
				_click4 = Label1_Click;
				_labelValue4 = _lblCustomLayout;
				if (_labelValue4 != null) {
					_labelValue4.MouseEnter -= _mouseEnter4;
					_labelValue4.MouseLeave -= _mouseLeave4;
					_labelValue4.Click -= _click4;
				}
				_lblCustomLayout = value;
				_labelValue4 = _lblCustomLayout;
				if (_labelValue4 != null) {
					_labelValue4.MouseEnter += _mouseEnter4;
					_labelValue4.MouseLeave += _mouseLeave4;
					_labelValue4.Click += _click4;
				}
			}
		}

		[global::System.Runtime.CompilerServices.AccessedThroughProperty("lblColumns")] private Label _lblColumns;
		/// <summary>
		/// Same pattern as lblTypeOfImport. This label's height also sets the height of every row
		/// in zzSetRowHeights.
		/// </summary>
		internal virtual Label lblColumns {
			get { return _lblColumns; }
			[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)] set {
				EventHandler _mouseEnter5;
				EventHandler _mouseLeave5;
				EventHandler _click5;
				Label _labelValue5;
				_mouseEnter5 = Label1_MouseEnter;
				_mouseLeave5 = Label1_MouseLeave;
				_click5 = Label1_Click;
				_labelValue5 = _lblColumns;
				if (_labelValue5 != null) {
					_labelValue5.MouseEnter -= _mouseEnter5;
					_labelValue5.MouseLeave -= _mouseLeave5;
					_labelValue5.Click -= _click5;
				}
				_lblColumns = value;
				_labelValue5 = _lblColumns;
				if (_labelValue5 != null) {
					_labelValue5.MouseEnter += _mouseEnter5;
					_labelValue5.MouseLeave += _mouseLeave5;
					_labelValue5.Click += _click5;
				}
			}
		}

		[global::System.Runtime.CompilerServices.AccessedThroughProperty("lblValues")] private Label _lblValues;
		/// <summary>
		/// Same pattern as lblTypeOfImport.
		/// </summary>
		internal virtual Label lblValues {
			get { return _lblValues; }
			[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)] set {
				EventHandler _mouseEnter6;
				EventHandler _mouseLeave6;
				EventHandler _click6;
				Label _labelValue6;
				_mouseEnter6 = Label1_MouseEnter;
				_mouseLeave6 = Label1_MouseLeave;
				_click6 = Label1_Click;
				_labelValue6 = _lblValues;
				if (_labelValue6 != null) {
					_labelValue6.MouseEnter -= _mouseEnter6;
					_labelValue6.MouseLeave -= _mouseLeave6;
					_labelValue6.Click -= _click6;
				}
				_lblValues = value;
				_labelValue6 = _lblValues;
				if (_labelValue6 != null) {
					_labelValue6.MouseEnter += _mouseEnter6;
					_labelValue6.MouseLeave += _mouseLeave6;
					_labelValue6.Click += _click6;
				}
			}
		}

		/// <summary>
		/// Holds the combined handler list, or null when nothing is subscribed; zzValidateMove
		/// reads it once per move.
		/// </summary>
		private BeforeNavigateEventHandler BeforeNavigateEvent;

		internal event BeforeNavigateEventHandler BeforeNavigate {
			// Retries until no other thread changed the delegate between the read and the swap, so
			// concurrent subscriptions are not lost.
			add {
				BeforeNavigateEventHandler _oldHandler = BeforeNavigateEvent;
				BeforeNavigateEventHandler _newHandler;
				do {
					_oldHandler = BeforeNavigateEvent;
					_newHandler = (BeforeNavigateEventHandler)System.Delegate.Combine(_oldHandler, value);
				} while (((object)(System.Threading.Interlocked.CompareExchange(ref BeforeNavigateEvent, _newHandler, _oldHandler)) != (object)_oldHandler));
			}
			// Delegate.Remove leaves the list unchanged for a handler that was never added, and
			// yields null when the last handler goes.
			remove {
				BeforeNavigateEventHandler _oldHandler = BeforeNavigateEvent;
				BeforeNavigateEventHandler _newHandler;
				do {
					_oldHandler = BeforeNavigateEvent;
					_newHandler = (BeforeNavigateEventHandler)System.Delegate.Remove(_oldHandler, value);
				} while (((object)(System.Threading.Interlocked.CompareExchange(ref BeforeNavigateEvent, _newHandler, _oldHandler)) != (object)_oldHandler));
			}
		}

		private AfterNavigateEventHandler AfterNavigateEvent;

		/// <summary>
		/// Uses the same compare-and-swap retry as BeforeNavigate, for the same reason.
		/// </summary>
		internal event AfterNavigateEventHandler AfterNavigate {
			add {
				AfterNavigateEventHandler _oldHandler = AfterNavigateEvent;
				AfterNavigateEventHandler _newHandler;
				do {
					_oldHandler = AfterNavigateEvent;
					_newHandler = (AfterNavigateEventHandler)System.Delegate.Combine(_oldHandler, value);
				} while (((object)(System.Threading.Interlocked.CompareExchange(ref AfterNavigateEvent, _newHandler, _oldHandler)) != (object)_oldHandler));
			}
			remove {
				AfterNavigateEventHandler _oldHandler = AfterNavigateEvent;
				AfterNavigateEventHandler _newHandler;
				do {
					_oldHandler = AfterNavigateEvent;
					_newHandler = (AfterNavigateEventHandler)System.Delegate.Remove(_oldHandler, value);
				} while (((object)(System.Threading.Interlocked.CompareExchange(ref AfterNavigateEvent, _newHandler, _oldHandler)) != (object)_oldHandler));
			}
		}

		/// <summary>
		/// Sets step and valid set directly, without validation and without raising BeforeNavigate
		/// or AfterNavigate. Any exception is handled and turned into the returned code.
		/// </summary>
		internal ReturnCode Initialize(efmdStep evStep, efmdStep evmValidSteps)
		{
			// Stays at its default until one of the branches below assigns it.
			ReturnCode functionReturnValue = default(ReturnCode);
			try {
				// Both fields are assigned before zzSetLabelStates because each label's colours
				// depend on the current step and on the valid set.
				emStep = evStep;
				emmValidSteps = evmValidSteps;
				zzSetLabelStates();
				// Every row takes the Columns label's height, and the panel height becomes that
				// height times the row count. For example, 24 × 6 = 144.
				zzSetRowHeights();
				functionReturnValue = ReturnCode.eOK;
			} catch (Exception ex) {
				// The result of the unexpected-error handler is returned to the caller, so a
				// failure shows up in the return code rather than as a thrown exception.
				functionReturnValue = Messaging.HandleUnexpected(ex, "evStep", evStep, "evmValidSteps", evmValidSteps);
			}
			return functionReturnValue;
		}

		private efmdStep emStep;
		/// <summary>
		/// Setting this from code skips the valid-set check that LabelClick makes, so any step can
		/// be chosen here, but BeforeNavigate still runs.
		/// </summary>
		internal efmdStep CurrentStep {
			get { return emStep; }
			set {
				// The value is passed by ref, so a BeforeNavigate handler may replace the target
				// step; the replaced value is what gets stored. Labels are recoloured and
				// AfterNavigate is raised only when the move was not cancelled.
				if (zzValidateMove(ref value) == ReturnCode.eOK) {
					// The field changes before the recolour, so the new step draws as selected and
					// the old one falls back to available or unavailable.
					emStep = value;
					zzSetLabelStates();
					// The delegate is copied to a local so a concurrent remove cannot leave it
					// null between the check and the call.
					var _handler = AfterNavigateEvent;
					if (_handler != null) {
						_handler(this, EventArgs.Empty);
					}
				}
			}
		}

		/// <summary>
		/// A flag set of steps, tested bitwise. The constructor starts it as eTypeOfImport |
		/// eTypeOfData | eParentRecord.
		/// </summary>
		private efmdStep emmValidSteps;
		internal efmdStep ValidSteps {
			get { return emmValidSteps; }
			set {
				// Only the colours change here. The current step is kept even if it is no longer
				// in the new set, and no event is raised.
				emmValidSteps = value;
				zzSetLabelStates();
			}
		}

		/// <summary>
		/// Each label is repainted without hover, so a label under the mouse shows its plain
		/// colours until the mouse enters it again.
		/// </summary>
		private void zzSetLabelStates()
		{
			zzSetLabelState(lblTypeOfImport);
			zzSetLabelState(lblTypeOfData);
			zzSetLabelState(lblParentRecord);
			zzSetLabelState(lblCustomLayout);
			zzSetLabelState(lblColumns);
			zzSetLabelState(lblValues);
		}

		private void zzSetRowHeights()
		{
			int _height;
			TableLayoutPanel _tlp;
			// Measured after the labels are laid out, and applied to every row rather than to the
			// designer's fixed heights.
			_height = lblColumns.Height;
			_tlp = TableLayoutPanel1;
			// The last row index, RowCount - 1; with the six rows from InitializeComponent this
			// loops over 0 to 5.
			int loopTo = _tlp.RowCount - 1;
			for (int _i = 0; _i <= loopTo; _i++) {
				_tlp.RowStyles[_i].Height = _height;
			}
			// The panel's height is set explicitly because it is docked to the top, so the rows
			// alone would not resize it.
			_tlp.Height = _height * _tlp.RowCount;
			_tlp = null;
		}

		/// <summary>
		/// These colour fields hold Color.Empty until the constructor sets them. Their setters do
		/// not repaint, so a new colour appears only on the next call to zzSetLabelState for that
		/// label.
		/// </summary>
		private Color emHoverBackColor;
		public Color HoverBackColor {
			get { return emHoverBackColor; }
			set { emHoverBackColor = value; }
		}

		private Color emHoverForeColor;
		public Color HoverForeColor {
			get { return emHoverForeColor; }
			set { emHoverForeColor = value; }
		}

		private Color emAvailableBackColor;
		public Color AvailableBackColor {
			get { return emAvailableBackColor; }
			set { emAvailableBackColor = value; }
		}

		private Color emAvailableForeColor;
		public Color AvailableForeColor {
			get { return emAvailableForeColor; }
			set { emAvailableForeColor = value; }
		}

		private Color emUnavailableBackColor;
		public Color UnavailableBackColor {
			get { return emUnavailableBackColor; }
			set { emUnavailableBackColor = value; }
		}

		private Color emUnavailableForeColor;
		public Color UnavailableForeColor {
			get { return emUnavailableForeColor; }
			set { emUnavailableForeColor = value; }
		}

		private Color emSelectedBackColor;
		public Color SelectedBackColor {
			get { return emSelectedBackColor; }
			set { emSelectedBackColor = value; }
		}

		private Color emSelectedForeColor;
		public Color SelectedForeColor {
			get { return emSelectedForeColor; }
			set { emSelectedForeColor = value; }
		}

		/// <summary>
		/// All six labels share this handler and the two below; each one passes the sender on to a
		/// typed helper.
		/// </summary>
		private void Label1_MouseEnter(object sender, EventArgs e)
		{
			// The cast relies on these handlers being attached only to the Label properties above.
			LabelMouseEnter((Label)sender);
		}

		private void Label1_MouseLeave(object sender, EventArgs e)
		{
			LabelMouseLeave((Label)sender);
		}

		private void Label1_Click(object sender, EventArgs e)
		{
			LabelClick((Label)sender);
		}

		private void LabelMouseEnter(Label lbl)
		{
			// Hover colours apply only to available, non-current steps, because zzSetLabelState
			// checks the hover flag only in its middle branch.
			zzSetLabelState(lbl, true);
		}

		private void LabelMouseLeave(Label lbl)
		{
			// Restores the non-hover colours for whatever state the label is in.
			zzSetLabelState(lbl);
		}

		private void LabelClick(Label lbl)
		{
			// Clicks on steps whose bit is not in the valid set are ignored, and BeforeNavigate is
			// not raised for them.
			if ((zzCnvLbl2Step(lbl) & emmValidSteps) > 0) {
				// Going through the property rather than the field is what raises BeforeNavigate
				// and AfterNavigate. For example, with the constructor's valid set, a click on
				// Columns gives eColumns & set = 0 and is ignored.
				CurrentStep = zzCnvLbl2Step(lbl);
			}
		}

		private ReturnCode zzValidateMove(ref efmdStep erNewStep)
		{
			// Returns eOK to proceed, or eOK_NoAction when the target is already current or a
			// listener cancelled the move.
			ReturnCode functionReturnValue = default(ReturnCode);
			bool _cancel = false;
			// Asking for the step already current returns eOK_NoAction before listeners run, so
			// neither BeforeNavigate nor AfterNavigate fires.
			if (CurrentStep == erNewStep) {
				return ReturnCode.eOK_NoAction;
			}
			// Copied to a local so a concurrent remove cannot leave the field null between the
			// check and the call.
			var _handler = BeforeNavigateEvent;
			if (_handler != null) {
				// One args object is passed through every subscriber in turn, so each one sees
				// Step and Cancel as the previous one left them, and the last values win.
				var _args = new BeforeNavigateEventArgs(erNewStep);
				_handler(this, _args);
				// A redirected step is stored as given, without being checked against the valid
				// set or compared again with the current step.
				erNewStep = _args.Step;
				_cancel = _args.Cancel;
			}
			if (_cancel) {
				functionReturnValue = ReturnCode.eOK_NoAction;
			} else {
				functionReturnValue = ReturnCode.eOK;
			}
			return functionReturnValue;
		}

		/// <summary>
		/// The checks run in order current, then available, then unavailable, so the current step
		/// keeps its selected colours even when it is not in the valid set.
		/// </summary>
		private void zzSetLabelState(Label lbl, bool bvIsHover = false)
		{
			efmdStep _step = zzCnvLbl2Step(lbl);
			// Hover is ignored for the current step, which keeps its selected colours while the
			// mouse is over it.
			if (_step == CurrentStep) {
				lbl.BackColor = emSelectedBackColor;
				lbl.ForeColor = emSelectedForeColor;
				// The bold font is built from the label's current font, so family and size carry
				// over.
				lbl.Font = new Font(lbl.Font, FontStyle.Bold);
			} else if (_step == (_step & emmValidSteps)) {
				// IIf returns Object, hence the casts back to Color.
				lbl.BackColor = (Color)Microsoft.VisualBasic.Interaction.IIf(bvIsHover, emHoverBackColor, emAvailableBackColor);
				lbl.ForeColor = (Color)Microsoft.VisualBasic.Interaction.IIf(bvIsHover, emHoverForeColor, emAvailableForeColor);
				lbl.Font = new Font(lbl.Font, FontStyle.Regular);
			} else {
				lbl.BackColor = emUnavailableBackColor;
				lbl.ForeColor = emUnavailableForeColor;
				lbl.Font = new Font(lbl.Font, FontStyle.Regular);
			}
		}

		/// <summary>
		/// Steps are found by control Name, so renaming a label breaks this mapping. An unknown
		/// name is logged and falls back to eTypeOfImport.
		/// </summary>
		private efmdStep zzCnvLbl2Step(Label lbl)
		{
			// Fallback result, returned only when no case matches.
			efmdStep functionReturnValue = efmdStep.eTypeOfImport;
			switch (lbl.Name) {
				case "lblTypeOfImport":
					return efmdStep.eTypeOfImport;
				case "lblTypeOfData":
					return efmdStep.eTypeOfData;
				case "lblParentRecord":
					return efmdStep.eParentRecord;
				case "lblCustomLayout":
					return efmdStep.eCustomLayout;
				case "lblColumns":
					return efmdStep.eColumns;
				case "lblValues":
					return efmdStep.eValues;
				default:
					// The unknown name is logged and the switch falls through to the eTypeOfImport
					// fallback, so an unnamed label behaves as the first step.
					Core.Log.Exception(new Exception("Unrecognized case"), "lbl.Name", lbl.Name);
					break;
			}
			return functionReturnValue;
		}

		/// <summary>
		/// Only single-bit values map to a label. Combined flags or zero are logged and give
		/// lblTypeOfImport.
		/// </summary>
		private Label zzCnvStep2Lbl(efmdStep evStep)
		{
			// Fallback label, returned only for values that match no single step.
			Label functionReturnValue = lblTypeOfImport;
			switch (evStep) {
				case efmdStep.eTypeOfImport:
					return lblTypeOfImport;
				case efmdStep.eTypeOfData:
					return lblTypeOfData;
				case efmdStep.eParentRecord:
					return lblParentRecord;
				case efmdStep.eCustomLayout:
					return lblCustomLayout;
				case efmdStep.eColumns:
					return lblColumns;
				case efmdStep.eValues:
					return lblValues;
				default:
					Core.Log.Exception(new Exception("Unrecognized case"), "evStep", evStep);
					break;
			}
			return functionReturnValue;
		}

		public ucNav()
		{
			// This comes first because Initialize and the colour states read the labels that
			// InitializeComponent creates.
			InitializeComponent();
			AvailableBackColor = Color.White;
			AvailableForeColor = Color.Black;
			HoverBackColor = Color.FromArgb(190,215,254);
			HoverForeColor = Color.Black;
			SelectedBackColor = Color.FromArgb(49, 106, 197);
			SelectedForeColor = Color.White;
			UnavailableBackColor = Color.White;
			// These are the defaults for all eight colours; the current, available and unavailable
			// states each use a back and fore pair, and hover replaces the available pair.
			UnavailableForeColor = Color.FromArgb(0xB2,0xB2,0xB2);
			// Colours must be set first because the label states read them. Starts on Type of
			// Data, with the first three steps available.
			Initialize(efmdStep.eTypeOfData, efmdStep.eTypeOfImport | efmdStep.eTypeOfData | efmdStep.eParentRecord);
		}
	}
}

/*
 * Runs a multi-step dialog driven by a NavSteps sequence. The form subscribes to the sequence's
 * navigation events. On each navigation it docks the current step's ClientUI in the central table
 * cell, places the step's optional CustomControl in the button row, and recomputes button states,
 * AcceptButton and tab order. Back and Next only ask the sequence to move: validation and
 * redrawing arrive later through BeforeNavigate, OnNavigate and AfterNavigate. Finish and Cancel
 * set mCanClose so the close goes through without the confirmation prompt.
 */
using Lorrorio.Core;
using Lorrorio.CoreUI.Forms;
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;

namespace Lorrorio.CoreUI.Wizards
{
    public partial class Wizard
    {
        /// <summary>
        /// Called from mSteps_BeforeNavigate on every Back or Next request; the base version never
        /// blocks navigation.
        /// </summary>
        protected virtual bool CurrentStepIsValid() { return true; }
        public bool ShowTreeNodes
        {
            // Passes straight through to the step tree control; the wizard keeps no copy of its
            // own.
            get { return ucNavStepTree1.ShowTreeNodes; }
            set { ucNavStepTree1.ShowTreeNodes = value; }
        }

        /// <summary>
        /// Called by Finish; returning false leaves the wizard open on the current step with
        /// nothing changed.
        /// </summary>
        protected virtual bool FinishIsSuccessful() { return true; }

        /// <summary>
        /// Builds a new array of name/value pairs on each read, used as trace context for Log
        /// calls.
        /// </summary>
        protected object[] MemberState
        {
            get
            {
                return new object[]
                {
                    "AcceptButton", ButtonName(AcceptButton),
                    "CancelButton", ButtonName(CancelButton)
                };
            }
        }
        /// <summary>
        /// Yields the text "null" when no button is assigned, and also for any IButtonControl that
        /// is not a Button.
        /// </summary>
        private string ButtonName(IButtonControl c)
        {
            Button b = c as Button;
            if (b == null)
            {
                return "null";
            }

            return b.Name;
        }

        protected override bool CanClose
        {
            get
            {
                // mCanClose is set only by Close(DialogResult), so the Finish and Cancel paths
                // skip the prompt; any other close request asks the user first.
                if (mCanClose) { return true; }

                return Messaging.IsConfirmed("Are you sure you want to cancel?");
            }
        }

        /// <summary>
        /// Passes through to the banner control, so a subclass can put its own control in the
        /// header.
        /// </summary>
        protected Control BannerDecoration
        {
            get { return ucBanner1.Decoration; }
            set { ucBanner1.Decoration = value; }
        }
    }

    /// <summary>
    /// Built-in wizard UI with Back/Next/Finish/Cancel buttons, step 
    /// tree (left pane), and banner header (top pane).
    /// 
    /// Assign Steps to set up the step sequence. Each step supplies its
    /// own ClientUI and, optionally, a CustomControl to populate step data.
    /// 
    /// To use, inherit in the custom (client) ui, and override
    /// 
    /// - CurrentStepIsValid if you need to perform per-step validations, 
    ///   beforehand. Return false to stay on the current step.
    ///   
    /// - FinishIsSuccessful to respond to user's success; returning true
    ///   closes the wizard with an OK DialogResult.
    /// </summary>
    public partial class Wizard : StandardForm
    {
        private bool mCanClose = false;

        /// <summary>
        /// A default instance exists so the constructor can subscribe to events before any client
        /// assigns Steps.
        /// </summary>
        private NavSteps mSteps = new NavSteps("Stub Step Sequence - Make Your Own!");
        public NavSteps Steps
        {
            get { return mSteps; }
            set
            {
                // Returning early on the same instance avoids subscribing every handler a second
                // time.
                if (mSteps == value) { return; }

                Log.Trace("Setting Steps to ", NavSteps.GetName(value), MemberState);

                mSteps = value;
                zzSubscribeToStepsEvents();

                // Rebinds the banner and step tree to the new sequence.
                ReInitUi();
            }
        }

        /// <summary>
        /// Runs from the constructor for the default sequence and again from the Steps setter for
        /// each new one.
        /// </summary>
        private void zzSubscribeToStepsEvents()
        {
            mSteps.BeforeNavigate += mSteps_BeforeNavigate;
            mSteps.OnNavigate += mSteps_OnNavigate;
            mSteps.AfterNavigate += mSteps_AfterNavigate;
            mSteps.OnStepsChanged += mSteps_OnStepsChanged;
            mSteps.CanNavigateChanged += mSteps_CanNavigateChanged;
        }
        /// <summary>
        /// Begins a MousePointer task that mSteps_AfterNavigate ends in its finally block. Setting
        /// e.Cancel when validation fails keeps the user on the current step.
        /// </summary>
        private void mSteps_BeforeNavigate(object sender, CancelNavStepEventArgs e)
        {
            MousePointer.BeginTask(this);
            Log.TraceConsumeEvent(Name, NavSteps.GetName(mSteps), "BeforeNavigate", e.TraceContext);

            if (!CurrentStepIsValid())
            {
                e.Cancel = true;

                Log.Trace("Canceling navigation", MemberState);
                return;
            }
        }
        /// <summary>
        /// Needs the new current step to have a ClientUI: zzShowControl sets Margin on it, so a
        /// null value throws there.
        /// </summary>
        private void mSteps_OnNavigate(object sender, NavStepEventArgs e)
        {
            Log.TraceConsumeEvent(Name, NavSteps.GetName(mSteps), "OnNavigate", NavStep.GetName(e.CurrentStep));

            // Load custom client UI
            zzShowControl(e.CurrentStep.ClientUI);
            UpdateWizardButtons();
        }
        private void mSteps_AfterNavigate(object sender, NavStepEventArgs e)
        {
            // The try/finally makes EndTask run even if logging throws, so the BeginTask from
            // BeforeNavigate stays paired.
            try
            {
                Log.TraceConsumeEvent(Name, NavSteps.GetName(mSteps), "AfterNavigate", NavStep.GetName(e.CurrentStep));

                UpdateWizardButtons();
            }
            finally
            {
                MousePointer.EndTask(this);
            }
        }
        private void mSteps_OnStepsChanged(object sender, EventArgs e)
        {
            Log.TraceConsumeEvent(Name, NavSteps.GetName(mSteps), "OnStepsChanged");
            UpdateWizardButtons();
        }
        /// <summary>
        /// Refreshes only the enabled states and AcceptButton; the custom control and tab order are
        /// left alone.
        /// </summary>
        private void mSteps_CanNavigateChanged(object sender, BooleanEventArgs e)
        {
            Log.TraceConsumeEvent(Name, NavSteps.GetName(mSteps), "CanNavigateChanged", e.Value.ToString());

            zzSetEnabledStates();
        }

        public Wizard()
        {
            InitializeComponent();

            zzSubscribeToStepsEvents();
            Log.Trace("Text", Text);
        }

        #region " -- Layout -- "
        /// <summary>
        /// Column 2 is the 100% width column and row 2 is the 100% height row. A span of 9 covers
        /// columns 2 to 10, so the client area reaches from the 10px gap beside the tree to the
        /// last 10px margin column.
        /// </summary>
        private TableLayoutPanelTarget mClientUICell = new TableLayoutPanelTarget(column: 2, row: 2, columnSpan: 9, rowSpan: 1);
        private class TableLayoutPanelTarget
        {
            public TableLayoutPanelTarget(int column, int row, int columnSpan, int rowSpan)
            {
                Column = column;
                Row = row;
                ColumnSpan = columnSpan;
                RowSpan = rowSpan;
            }
            public int Column { get; set; }
            public int ColumnSpan { get; set; }
            public int Row { get; set; }
            public int RowSpan { get; set; }
        }

        /// <summary>
        /// Draws a light gray line up the tree's right edge, then along its top to the form's
        /// width. This separates the tree and content area from the banner.
        /// </summary>
        private void Tlp_Paint(object sender, PaintEventArgs e)
        {
            e.Graphics.DrawLine(Pens.LightGray, new Point(ucNavStepTree1.Right, ucNavStepTree1.Bottom), new Point(ucNavStepTree1.Right, ucNavStepTree1.Top));
            e.Graphics.DrawLine(Pens.LightGray, new Point(ucNavStepTree1.Right, ucNavStepTree1.Top), new Point(Width, ucNavStepTree1.Top));
        }

        #endregion

        #region " -- Show Window -- "

        protected override bool InitUi()
        {
            // With UI suppressed, returns false before the banner and tree are bound to the steps.
            if (State.SuppressUI)
            {
                Log.Warning("The wizard could not be shown because UI is being suppressed. A Cancel result will be returned instead.", MemberState);
                return false;
            }

            ReInitUi();
            return true;
        }
        private void ReInitUi()
        {
            ucBanner1.Initialize(Steps);
            ucNavStepTree1.Initialize(Steps);
        }

        /// <summary>
        /// Because this hides Form.Hide with new rather than overriding it, a call made through a
        /// Form or Control reference runs the base Hide and skips the Ignore mapping.
        /// </summary>
        public virtual new void Hide()
        {
            if (DialogResult == DialogResult.None)
            {
                // This handles an explicit Hide from code when no DialogResult was set by the cmd buttons
                DialogResult = DialogResult.Ignore;
            }

            base.Hide();
        }

        /// <summary>
        /// Order matters: the custom control is placed before tab order is assigned, since
        /// zzSetTabOrder numbers the current step's CustomControl. Exceptions go to DeveloperAlert
        /// so a failure does not escape into the navigation event handlers.
        /// </summary>
        protected virtual void UpdateWizardButtons()
        {
            try
            {
                zzSetEnabledStates();
                zzUpdateCustomStepControl();

                zzSetTabOrder();
                Log.Trace("Wizard Buttons Updated", MemberState);
            }
            catch (Exception ex)
            {
                Messaging.DeveloperAlert(ex);
            }
        }
        /// <summary>
        /// Chooses the control that Enter activates. On a last step where CanFinish is true and
        /// CanGoNext is false, Enter means Finish; on a middle step where both are true, it means
        /// Next. When neither holds, Back is chosen even if it is disabled.
        /// </summary>
        private void zzSetEnabledStates()
        {
            // Show in UI, and enable the proper buttons

            cmdFinish.Enabled = Steps.CanFinish;
            cmdBack.Enabled = Steps.CanGoBack;
            cmdNext.Enabled = Steps.CanGoNext;

            if ((Steps.CanFinish) && (!Steps.CanGoNext))
            {
                AcceptButton = cmdFinish;
            }
            else if (Steps.CanGoNext)
            {
                AcceptButton = cmdNext;
            }
            else
            {
                AcceptButton = cmdBack;
            }
        }
        /// <summary>
        /// Client controls are numbered first and the buttons follow in sequence. For a step with
        /// both ClientUI and CustomControl, the helper returns 2, giving Back=2, Next=3, Finish=4,
        /// Cancel=5, banner=6 and tree=7.
        /// </summary>
        private void zzSetTabOrder()
        {
            int i = zzSetTabOrderClientControls(mSteps.Current);
            cmdBack.TabIndex = i++;
            cmdNext.TabIndex = i++;
            cmdFinish.TabIndex = i++;
            cmdCancel.TabIndex = i++;
            ucBanner1.TabIndex = i++;
            ucNavStepTree1.TabIndex = i++;

        }
        /// <summary>
        /// Returns the first tab index left free after the step's own controls: 0, 1 or 2.
        /// </summary>
        private int zzSetTabOrderClientControls(NavStep current)
        {
            if (current == null) { return 0; }  // no current step

            if (current.ClientUI == null) { Messaging.DeveloperAlert("Current step has no ClientUI"); return 0; }

            current.ClientUI.TabIndex = 0;

            if (current.CustomControl == null) { return 1; }

            current.CustomControl.TabIndex = 1;
            return 2;
        }

        /// <summary>
        /// Row 4 is the 25px button row and column 2 is the percent-width column left of Back, so a
        /// step's custom control sits beside the wizard buttons.
        /// </summary>
        private const int cCustomControlColIndex = 2;
        private const int cCustomControlRowIndex = 4;

        private void zzUpdateCustomStepControl()
        {
            // Look for client supplied custom control
            try
            {
                // Suspending layout around the remove and add lets the table lay out once; the
                // finally block resumes it even after a failure.
                tlp.SuspendLayout();

                // Clobber existing custom control and any settings, if present on the client UI panel
                zzRemoveExistingCustomControl();

                // Load this step's custom control, in the custom panel layout space
                zzAddCurrentStepControl();

            }
            catch (Exception ex)
            {
                Messaging.HandleUnexpected(ex);
            }
            finally
            {
                tlp.ResumeLayout();
            }
        }
        protected virtual DockStyle CustomControlDockStyle { get { return DockStyle.Right; } }
        /// <summary>
        /// Dock is set after Add, so the control fills the cell by CustomControlDockStyle, which a
        /// subclass can override.
        /// </summary>
        private void zzAddCurrentStepControl()
        {
            Control c = zzCustomStepControl();

            if (c == null) { return; }      // Each step doesn't need to have its own custom ui screen

            tlp.Controls.Add(c, cCustomControlColIndex, cCustomControlRowIndex);
            c.BringToFront();
            c.Dock = CustomControlDockStyle;
        }

        private Control zzCustomStepControl()
        {
            if (Steps.Current == null) { return null; }

            return Steps.Current.CustomControl;
        }
        /// <summary>
        /// Removes whatever occupies the custom cell, whether or not it came from a step; at most
        /// one control is removed.
        /// </summary>
        private void zzRemoveExistingCustomControl()
        {
            Control c = tlp.GetControlFromPosition(cCustomControlColIndex, cCustomControlRowIndex);

            if (c != null)
            {
                tlp.Controls.Remove(c);
            }
        }
        private void zzShowControl(Control controlToShow)
        {
            // Will clobber previous panel contents
            controlToShow.Margin = new Padding(0);
            // Every step's ClientUI goes into the same mClientUICell region.
            tlp.DockControl(controlToShow, mClientUICell.Column, mClientUICell.Row, mClientUICell.ColumnSpan, mClientUICell.RowSpan);
        }

        #endregion

        #region " -- Wizard Button Actions -- "

        /// <summary>
        /// Only asks the sequence to move; validation and UI updates happen in the Steps event
        /// handlers.
        /// </summary>
        private void cmdBack_Click(object sender, EventArgs e)
        {
            Log.TraceConsumeEvent(Name, mSteps?.Current?.Name, "cmdBack_Click");
            Steps.MovePrevious();
        }
        private void cmdNext_Click(object sender, EventArgs e)
        {
            Log.TraceConsumeEvent(Name, mSteps?.Current?.Name, "cmdNext_Click");
            Steps.MoveNext();
        }
        private void cmdFinish_Click(object sender, EventArgs e)
        {
            Log.TraceConsumeEvent(Name, mSteps?.Current?.Name, "cmdFinish_Click");

            Finish();
        }
        /// <summary>
        /// Protected so a subclass can complete the wizard from its own controls through the same
        /// FinishIsSuccessful check.
        /// </summary>
        protected void Finish()
        {
            if (!FinishIsSuccessful()) { return; }

            Close(DialogResult.OK);
        }
        /// <summary>
        /// Closes without consulting CurrentStepIsValid or FinishIsSuccessful.
        /// </summary>
        private void cmdCancel_Click(object sender, EventArgs e)
        {
            Close(DialogResult.Cancel);
        }
        private void Close(DialogResult result)
        {
            // The flag must be set before closing, so that CanClose allows this close without
            // prompting.
            mCanClose = true;
            Close(result, false);
        }

        #endregion

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region "Windows Form Designer generated code"

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            NavStepStyle style1 = new NavStepStyle();
            var resources = new System.ComponentModel.ComponentResourceManager(typeof(Wizard));
            FixFocus = new System.Windows.Forms.Timer(components);
            cmdFinish = new System.Windows.Forms.Button();
            cmdCancel = new System.Windows.Forms.Button();
            tlp = new Lorrorio.CoreUI.UserControls.NoFlickerTableLayoutPanel();
            cmdNext = new System.Windows.Forms.Button();
            cmdBack = new System.Windows.Forms.Button();
            ucNavStepTree1 = new Lorrorio.CoreUI.Wizards.ucNavStepTree();
            ucBanner1 = new Lorrorio.CoreUI.Wizards.ucBanner();

            tlp.SuspendLayout();
            this.SuspendLayout();
            // 
            // cmdFinish
            // 
            cmdFinish.Dock = System.Windows.Forms.DockStyle.Fill;

            cmdFinish.Location = new System.Drawing.Point(494, 377);
            cmdFinish.Margin = new System.Windows.Forms.Padding(0);
            cmdFinish.Name = "cmdFinish";
            cmdFinish.Size = new System.Drawing.Size(75, 25);
            cmdFinish.TabIndex = 3;
            cmdFinish.Text = "Finish";
            cmdFinish.UseVisualStyleBackColor = true;
            cmdFinish.Click += new System.EventHandler(this.cmdFinish_Click);
            // 
            // cmdCancel
            // 
            cmdCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            cmdCancel.Dock = System.Windows.Forms.DockStyle.Fill;

            cmdCancel.Location = new System.Drawing.Point(579, 377);
            cmdCancel.Margin = new System.Windows.Forms.Padding(0);
            cmdCancel.Name = "cmdCancel";
            cmdCancel.Size = new System.Drawing.Size(75, 25);
            cmdCancel.TabIndex = 4;
            cmdCancel.Text = "Cancel";
            cmdCancel.UseVisualStyleBackColor = true;
            cmdCancel.Click += new System.EventHandler(this.cmdCancel_Click);
            // 
            // tlp
            // 
            tlp.ColumnCount = 12;
            tlp.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 150F));
            tlp.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 10F));
            tlp.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            tlp.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 10F));
            tlp.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 75F));
            tlp.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 10F));
            tlp.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 75F));
            tlp.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 10F));
            tlp.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 75F));
            tlp.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 10F));
            tlp.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 75F));
            tlp.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 10F));
            tlp.Controls.Add(cmdCancel, 10, 4);
            tlp.Controls.Add(cmdNext, 6, 4);
            tlp.Controls.Add(cmdFinish, 8, 4);
            tlp.Controls.Add(cmdBack, 4, 4);
            tlp.Controls.Add(ucNavStepTree1, 0, 1);
            tlp.Controls.Add(ucBanner1, 0, 0);
            tlp.Dock = System.Windows.Forms.DockStyle.Fill;
            tlp.Location = new System.Drawing.Point(0, 0);
            tlp.Margin = new System.Windows.Forms.Padding(0);
            tlp.Name = "tlp";
            tlp.RowCount = 6;
            tlp.RowStyles.Add(new System.Windows.Forms.RowStyle());
            tlp.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 10F));
            tlp.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            tlp.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 10F));
            tlp.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 25F));
            tlp.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 10F));
            tlp.Size = new System.Drawing.Size(664, 412);
            tlp.TabIndex = 1;
            tlp.Paint += new System.Windows.Forms.PaintEventHandler(Tlp_Paint);
            // 
            // cmdNext
            // 
            cmdNext.Dock = System.Windows.Forms.DockStyle.Fill;

            cmdNext.Location = new System.Drawing.Point(409, 377);
            cmdNext.Margin = new System.Windows.Forms.Padding(0);
            cmdNext.Name = "cmdNext";
            cmdNext.Size = new System.Drawing.Size(75, 25);
            cmdNext.TabIndex = 2;
            cmdNext.Text = "&Next >>";
            cmdNext.UseVisualStyleBackColor = true;
            cmdNext.Click += new System.EventHandler(this.cmdNext_Click);
            // 
            // cmdBack
            // 
            cmdBack.Dock = System.Windows.Forms.DockStyle.Fill;

            cmdBack.Location = new System.Drawing.Point(324, 377);
            cmdBack.Margin = new System.Windows.Forms.Padding(0);
            cmdBack.Name = "cmdBack";
            cmdBack.Size = new System.Drawing.Size(75, 25);
            cmdBack.TabIndex = 1;
            cmdBack.Text = "<< &Back";
            cmdBack.UseVisualStyleBackColor = true;
            cmdBack.Click += new System.EventHandler(this.cmdBack_Click);
            // 
            // ucNavStepTree1
            // 
            ucNavStepTree1.AutoSize = true;
            ucNavStepTree1.BackColor = System.Drawing.SystemColors.Window;
            ucNavStepTree1.Dock = System.Windows.Forms.DockStyle.Fill;
            ucNavStepTree1.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));

            ucNavStepTree1.Location = new System.Drawing.Point(0, 100);
            ucNavStepTree1.Margin = new System.Windows.Forms.Padding(0);
            ucNavStepTree1.Name = "ucNavStepTree1";
            tlp.SetRowSpan(ucNavStepTree1, 5);
            ucNavStepTree1.Size = new System.Drawing.Size(150, 312);

            style1.ButtonFont = new System.Drawing.Font("Segoe UI", 9F);
            style1.ButtonFontColor = System.Drawing.Color.White;
            style1.ButtonFontShadowColor = System.Drawing.Color.Black;
            style1.ButtonTextPadding = 10;
            style1.ControlPadding = 10;
            style1.Dark3DColor = System.Drawing.Color.Black;
            style1.InstructionFont = new System.Drawing.Font("Segoe UI", 9F);
            style1.InstructionTextPadding = 5;
            style1.Light3DColor = System.Drawing.Color.WhiteSmoke;
            style1.MediumDark3DColor = System.Drawing.Color.LightGray;
            style1.MediumLight3DColor = System.Drawing.Color.DarkGray;
            ucNavStepTree1.Style = style1;
            ucNavStepTree1.TabIndex = 8;
            ucNavStepTree1.TabStop = false;
            // 
            // ucBanner1
            // 
            ucBanner1.AutoSize = true;
            ucBanner1.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            tlp.SetColumnSpan(ucBanner1, 12);

            ucBanner1.Decoration = null;
            ucBanner1.Dock = System.Windows.Forms.DockStyle.Fill;
            ucBanner1.Location = new System.Drawing.Point(0, 0);
            ucBanner1.Margin = new System.Windows.Forms.Padding(0);
            ucBanner1.Name = "ucBanner1";
            ucBanner1.Size = new System.Drawing.Size(664, 100);
            ucBanner1.TabIndex = 9;
            ucBanner1.TabStop = false;
            // 
            // Wizard
            // 
            this.AcceptButton = cmdFinish;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.Control;
            this.CancelButton = cmdCancel;
            this.ClientSize = new System.Drawing.Size(664, 412);
            this.Controls.Add(tlp);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.KeyPreview = true;
            this.MinimumSize = new System.Drawing.Size(660, 450);
            this.Name = "Wizard";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Wizard";

            tlp.ResumeLayout(false);
            tlp.PerformLayout();
            this.ResumeLayout(false);

        }

        private Timer FixFocus;
        private System.ComponentModel.IContainer components;
        /// <summary>
        /// Protected so subclasses can reach the layout table that holds the steps, buttons and
        /// custom control cell.
        /// </summary>
        protected UserControls.NoFlickerTableLayoutPanel tlp;
        private System.Windows.Forms.Button cmdFinish;
        private System.Windows.Forms.Button cmdNext;
        private System.Windows.Forms.Button cmdCancel;
        private System.Windows.Forms.Button cmdBack;
        private ucBanner ucBanner1;
        private ucNavStepTree ucNavStepTree1;

        #endregion
    }
}

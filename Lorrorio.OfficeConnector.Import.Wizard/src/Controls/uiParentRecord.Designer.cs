using System;

namespace Lorrorio.OC.Import.Wizard.Controls
{
    [global::Microsoft.VisualBasic.CompilerServices.DesignerGenerated()]
    internal partial class ucParentRecord : System.Windows.Forms.UserControl
    {

        //UserControl overrides dispose to clean up the component list.
        [System.Diagnostics.DebuggerNonUserCode()]
        protected override void Dispose(bool disposing)
        {
            try
            {
                if (disposing && components is not null)
                {
                    components.Dispose();
                }
            }
            finally
            {
                base.Dispose(disposing);
            }
        }

        internal delegate void SelectCellEventHandler(object sender, Lorrorio.Excel.PromptForCellAddressEventArgs e);

        internal delegate void ChangeEventHandler(object sender, EventArgs e);

        private SelectCellEventHandler SelectCellEvent;

        internal event SelectCellEventHandler SelectCell
        {
            add
            {
                SelectCellEventHandler SelectCellEvent_delegate = SelectCellEvent;
                SelectCellEventHandler SelectCellEvent_delegate_last_instance;
                do
                {
                    SelectCellEvent_delegate_last_instance = SelectCellEvent_delegate;
                    SelectCellEvent_delegate = System.Threading.Interlocked.CompareExchange(ref SelectCellEvent, (SelectCellEventHandler)global::System.Delegate.Combine(SelectCellEvent_delegate_last_instance, value), SelectCellEvent_delegate_last_instance);
                }
                while (SelectCellEvent_delegate != SelectCellEvent_delegate_last_instance);
            }

            remove
            {
                SelectCellEventHandler SelectCellEvent_delegate = SelectCellEvent;
                SelectCellEventHandler SelectCellEvent_delegate_last_instance;
                do
                {
                    SelectCellEvent_delegate_last_instance = SelectCellEvent_delegate;
                    SelectCellEvent_delegate = System.Threading.Interlocked.CompareExchange(ref SelectCellEvent, (SelectCellEventHandler)global::System.Delegate.Remove(SelectCellEvent_delegate_last_instance, value), SelectCellEvent_delegate_last_instance);
                }
                while (SelectCellEvent_delegate != SelectCellEvent_delegate_last_instance);
            }
        }

        private ChangeEventHandler ChangeEvent;

        internal event ChangeEventHandler Change
        {
            add
            {
                ChangeEventHandler ChangeEvent_delegate = ChangeEvent;
                ChangeEventHandler ChangeEvent_delegate_last_instance;
                do
                {
                    ChangeEvent_delegate_last_instance = ChangeEvent_delegate;
                    ChangeEvent_delegate = System.Threading.Interlocked.CompareExchange(ref ChangeEvent, (ChangeEventHandler)global::System.Delegate.Combine(ChangeEvent_delegate_last_instance, value), ChangeEvent_delegate_last_instance);
                }
                while (ChangeEvent_delegate != ChangeEvent_delegate_last_instance);
            }

            remove
            {
                ChangeEventHandler ChangeEvent_delegate = ChangeEvent;
                ChangeEventHandler ChangeEvent_delegate_last_instance;
                do
                {
                    ChangeEvent_delegate_last_instance = ChangeEvent_delegate;
                    ChangeEvent_delegate = System.Threading.Interlocked.CompareExchange(ref ChangeEvent, (ChangeEventHandler)global::System.Delegate.Remove(ChangeEvent_delegate_last_instance, value), ChangeEvent_delegate_last_instance);
                }
                while (ChangeEvent_delegate != ChangeEvent_delegate_last_instance);
            }
        }

        //Required by the Windows Form Designer
        private System.ComponentModel.IContainer components;

        //NOTE: The following procedure is required by the Windows Form Designer
        //It can be modified using the Windows Form Designer.  
        //Do not modify it using the code editor.
        [System.Diagnostics.DebuggerStepThrough()]
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.cboCellAddress = new System.Windows.Forms.ComboBox();
            this.TableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.cmdSelectCell = new System.Windows.Forms.Button();
            this.lblDescription = new System.Windows.Forms.Label();
            this.ToolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.TableLayoutPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // cboCellAddress
            // 
            this.cboCellAddress.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right));
            this.cboCellAddress.FormattingEnabled = true;
            this.cboCellAddress.Location = new System.Drawing.Point(35, 20);
            this.cboCellAddress.Margin = new System.Windows.Forms.Padding(0);
            this.cboCellAddress.Name = "cboCellAddress";
            this.cboCellAddress.Size = new System.Drawing.Size(280, 21);
            this.cboCellAddress.TabIndex = 0;
            // 
            // TableLayoutPanel1
            // 
            this.TableLayoutPanel1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right));
            this.TableLayoutPanel1.ColumnCount = 5;
            this.TableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 10f));
            this.TableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 80f));
            this.TableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 6f));
            this.TableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 27f));
            this.TableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 10f));
            this.TableLayoutPanel1.Controls.Add(this.cboCellAddress, 1, 1);
            this.TableLayoutPanel1.Controls.Add(this.cmdSelectCell, 3, 1);
            this.TableLayoutPanel1.Controls.Add(this.lblDescription, 1, 0);
            this.TableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
            this.TableLayoutPanel1.Margin = new System.Windows.Forms.Padding(0);
            this.TableLayoutPanel1.Name = "TableLayoutPanel1";
            this.TableLayoutPanel1.RowCount = 3;
            this.TableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50f));
            this.TableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 21f));
            this.TableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50f));
            this.TableLayoutPanel1.Size = new System.Drawing.Size(384, 62);
            this.TableLayoutPanel1.TabIndex = 2;
            // 
            // cmdSelectCell
            // 
            this.cmdSelectCell.BackgroundImage = global::Lorrorio.OC.Import.Wizard.Properties.Resources.CellSelector3;
            this.cmdSelectCell.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.cmdSelectCell.Location = new System.Drawing.Point(321, 20);
            this.cmdSelectCell.Margin = new System.Windows.Forms.Padding(0);
            this.cmdSelectCell.Name = "cmdSelectCell";
            this.cmdSelectCell.Size = new System.Drawing.Size(27, 21);
            this.cmdSelectCell.TabIndex = 1;
            this.cmdSelectCell.UseVisualStyleBackColor = false;
            // 
            // lblDescription
            // 
            this.lblDescription.AutoSize = true;
            this.TableLayoutPanel1.SetColumnSpan(this.lblDescription, 3);
            this.lblDescription.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblDescription.Location = new System.Drawing.Point(35, 0);
            this.lblDescription.Margin = new System.Windows.Forms.Padding(0);
            this.lblDescription.Name = "lblDescription";
            this.lblDescription.Size = new System.Drawing.Size(313, 20);
            this.lblDescription.TabIndex = 2;
            this.lblDescription.Text = "Select the cell containing the parent record.";
            this.lblDescription.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
            // 
            // uiParentRecord
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6f, 13f);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.TableLayoutPanel1);
            this.Name = "uiParentRecord";
            this.Size = new System.Drawing.Size(384, 86);
            this.TableLayoutPanel1.ResumeLayout(false);
            this.TableLayoutPanel1.PerformLayout();
            this.ResumeLayout(false);
        }

        private global::System.Windows.Forms.ComboBox _cboCellAddress;

        internal virtual global::System.Windows.Forms.ComboBox cboCellAddress
        {
            get
            {
                return _cboCellAddress;
            }

            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                EventHandler textChangedHandler = cboCellAddress_TextChanged;
                if (_cboCellAddress is not null)
                {
                    _cboCellAddress.TextChanged -= textChangedHandler;
                }
                _cboCellAddress = value;
                if (_cboCellAddress is not null)
                {
                    _cboCellAddress.TextChanged += textChangedHandler;
                }
            }
        }

        private global::System.Windows.Forms.Button _cmdSelectCell;

        internal virtual global::System.Windows.Forms.Button cmdSelectCell
        {
            get
            {
                return _cmdSelectCell;
            }

            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                EventHandler clickHandler = cmdSelectCell_Click;
                EventHandler mouseHoverHandler = cmdSelectCell_MouseHover;
                if (_cmdSelectCell is not null)
                {
                    _cmdSelectCell.Click -= clickHandler;
                    _cmdSelectCell.MouseHover -= mouseHoverHandler;
                }
                _cmdSelectCell = value;
                if (_cmdSelectCell is not null)
                {
                    _cmdSelectCell.Click += clickHandler;
                    _cmdSelectCell.MouseHover += mouseHoverHandler;
                }
            }
        }

        private global::System.Windows.Forms.TableLayoutPanel _TableLayoutPanel1;

        internal virtual global::System.Windows.Forms.TableLayoutPanel TableLayoutPanel1
        {
            get
            {
                return _TableLayoutPanel1;
            }

            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                _TableLayoutPanel1 = value;
            }
        }

        private global::System.Windows.Forms.Label _lblDescription;

        internal virtual global::System.Windows.Forms.Label lblDescription
        {
            get
            {
                return _lblDescription;
            }

            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                _lblDescription = value;
            }
        }

        private global::System.Windows.Forms.ToolTip _ToolTip1;

        internal virtual global::System.Windows.Forms.ToolTip ToolTip1
        {
            get
            {
                return _ToolTip1;
            }

            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                _ToolTip1 = value;
            }
        }
    }
}

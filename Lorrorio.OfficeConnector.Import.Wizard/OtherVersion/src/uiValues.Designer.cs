using Lorrorio.Core;
using Lorrorio.CoreUI;
using System;
using System.Resources;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using Lorrorio.OC.Import.Wizard.My.Resources;

namespace Lorrorio.OC.Import.Wizard
{
	[global::Microsoft.VisualBasic.CompilerServices.DesignerGenerated()]
	internal partial class uiValues : UserControl
	{
		[DebuggerNonUserCode()]
		protected override void Dispose(bool disposing)
		{
			try {
				if (disposing && components != null) {
					components.Dispose();
				}
			} finally {
				base.Dispose(disposing);
			}
		}
		
		//Required by the Windows Form Designer
		private System.ComponentModel.IContainer components;
		
		//NOTE: The following procedure is required by the Windows Form Designer
		//It can be modified using the Windows Form Designer.  
		//Do not modify it using the code editor.
		[DebuggerStepThrough()]
		private void InitializeComponent()
		{
            this.rbEntryGrid = new System.Windows.Forms.RadioButton();
            this.rbLinkColumns = new System.Windows.Forms.RadioButton();
            this.TableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.dgvValues = new MyDataGridView();
            this.TableLayoutPanel1.SuspendLayout();
            ((ISupportInitialize)this.dgvValues).BeginInit();
            this.SuspendLayout();
            //
            //rbEntryGrid
            //
            this.rbEntryGrid.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.rbEntryGrid.AutoSize = true;
            this.rbEntryGrid.Location = new Point(0, 0);
            this.rbEntryGrid.Margin = new Padding(0);
            this.rbEntryGrid.Name = "rbEntryGrid";
            this.rbEntryGrid.Size = new Size(250, 17);
            this.rbEntryGrid.TabIndex = 0;
            this.rbEntryGrid.TabStop = true;
            this.rbEntryGrid.Text = "&Create an entry grid for the selected columns";
            this.rbEntryGrid.UseVisualStyleBackColor = true;
            //
            //rbLinkColumns
            //
            this.rbLinkColumns.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.rbLinkColumns.AutoSize = true;
            this.rbLinkColumns.Location = new Point(0, 32);
            this.rbLinkColumns.Margin = new Padding(0);
            this.rbLinkColumns.Name = "rbLinkColumns";
            this.rbLinkColumns.Size = new Size(250, 17);
            this.rbLinkColumns.TabIndex = 1;
            this.rbLinkColumns.TabStop = true;
            this.rbLinkColumns.Text = "&Link selected columns to cells in my worksheet";
            this.rbLinkColumns.UseVisualStyleBackColor = true;
            //
            //TableLayoutPanel1
            //
            this.TableLayoutPanel1.ColumnCount = 1;
            this.TableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100f));
            this.TableLayoutPanel1.Controls.Add(this.rbEntryGrid, 0, 0);
            this.TableLayoutPanel1.Controls.Add(this.rbLinkColumns, 0, 1);
            this.TableLayoutPanel1.Controls.Add(this.dgvValues, 0, 2);
            this.TableLayoutPanel1.Location = new Point(0, 0);
            this.TableLayoutPanel1.Margin = new Padding(0);
            this.TableLayoutPanel1.Name = "TableLayoutPanel1";
            this.TableLayoutPanel1.RowCount = 3;
            this.TableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Absolute, 32f));
            this.TableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Absolute, 32f));
            this.TableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Percent, 100f));
            this.TableLayoutPanel1.Size = new Size(250, 141);
            this.TableLayoutPanel1.TabIndex = 3;
            //
            //dgvValues
            //
            this.dgvValues.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dgvValues.Dock = DockStyle.Fill;
            this.dgvValues.Location = new Point(0, 64);
            this.dgvValues.Margin = new Padding(0);
            this.dgvValues.Name = "dgvValues";
            this.dgvValues.Size = new Size(250, 77);
            this.dgvValues.TabIndex = 2;
            //
            //uiValues
            //
            this.AutoScaleDimensions = new SizeF(6f, 13f);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.TableLayoutPanel1);
            this.Margin = new Padding(0);
            this.Name = "uiValues";
            this.Size = new Size(269, 153);
            this.TableLayoutPanel1.ResumeLayout(false);
            this.TableLayoutPanel1.PerformLayout();
            ((ISupportInitialize)this.dgvValues).EndInit();
            this.ResumeLayout(false);
        }

        internal virtual RadioButton rbEntryGrid
        {
			get { return _rbEntryGrid; }
			[MethodImpl(MethodImplOptions.Synchronized)]
			set {
				EventHandler eventHandler = rbEntryGrid_Click;
				if (_rbEntryGrid != null) {
					_rbEntryGrid.Click -= eventHandler;
				}
				_rbEntryGrid = value;
				if (_rbEntryGrid != null) {
					_rbEntryGrid.Click += eventHandler;
				}
			}
        }
		private RadioButton _rbEntryGrid;

        internal virtual RadioButton rbLinkColumns
        {
			get { return _rbLinkColumns; }
			[MethodImpl(MethodImplOptions.Synchronized)]
			set {
				EventHandler eventHandler = rbLinkColumns_Click;
				if (_rbLinkColumns != null) {
					_rbLinkColumns.Click -= eventHandler;
				}
				_rbLinkColumns = value;
				if (_rbLinkColumns != null) {
					_rbLinkColumns.Click += eventHandler;
				}
			}
        }
		private RadioButton _rbLinkColumns;

        internal delegate void SelectCellEventHandler(ref string srAddress, string svPromptText, ref ReturnCode erReturncode);

        internal virtual TableLayoutPanel TableLayoutPanel1 {
			get { return _TableLayoutPanel1; }
			[MethodImpl(MethodImplOptions.Synchronized)]
			set { _TableLayoutPanel1 = value; }
        }
		private TableLayoutPanel _TableLayoutPanel1;

        internal virtual MyDataGridView dgvValues
        {
			get { return _dgvValues; }
			[MethodImpl(MethodImplOptions.Synchronized)]
			set {
				DataGridViewCellEventHandler cellEventHandler = dgvValues_CellClick;
				DataGridViewCellValidatingEventHandler cellValidatingEventHandler = dgvValues_CellValidating;
				DataGridViewEditingControlShowingEventHandler editingControlShowingEventHandler = dgvValues_EditingControlShowing;
				EventHandler eventHandler = dgvValues_Enter;
				MyDataGridView.EnterPressedEventHandler enterPressedEventHandler = dgvValues_EnterPressed;
				EventHandler eventHandler1 = dgvValues_Leave;
				MouseEventHandler mouseEventHandler = dgvValues_MouseDown;
				if (_dgvValues != null) {
					_dgvValues.CellClick -= cellEventHandler;
					_dgvValues.CellValidating -= cellValidatingEventHandler;
					_dgvValues.EditingControlShowing -= editingControlShowingEventHandler;
					_dgvValues.Enter -= eventHandler;
					_dgvValues.EnterPressed -= enterPressedEventHandler;
					_dgvValues.Leave -= eventHandler1;
					_dgvValues.MouseDown -= mouseEventHandler;
				}
				_dgvValues = value;
				if (_dgvValues != null) {
					_dgvValues.CellClick += cellEventHandler;
					_dgvValues.CellValidating += cellValidatingEventHandler;
					_dgvValues.EditingControlShowing += editingControlShowingEventHandler;
					_dgvValues.Enter += eventHandler;
					_dgvValues.EnterPressed += enterPressedEventHandler;
					_dgvValues.Leave += eventHandler1;
					_dgvValues.MouseDown += mouseEventHandler;
				}
			}
        }
		private MyDataGridView _dgvValues;

        internal event SelectCellEventHandler SelectCell;

        internal delegate void ValidateCellReferenceEventHandler(string svAddress, ref bool brIsValid);

        internal event ValidateCellReferenceEventHandler ValidateCellReference;

    }

	public class MyDataGridView : DataGridView
	{
        internal delegate void EnterPressedEventHandler();

        internal event EnterPressedEventHandler EnterPressed;

		protected override bool ProcessDialogKey(Keys keyData)
		{
            if (keyData == Keys.Return && (CurrentCell == null || CurrentCell.RowIndex < RowCount - 1)) {
				return base.ProcessDialogKey(keyData);
			} else if (keyData == Keys.Return) {
				EnterPressed?.Invoke();
				EndEdit();
				return true;
			} else {
				return base.ProcessDialogKey(keyData);
			}
		}
	}
}

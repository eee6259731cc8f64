/*
 * A user control with two side-by-side list views. Initialize fills the left list with the layouts
 * of a record type. Selecting a layout fills the right list with that layout's column names and
 * then raises SelectedChanged. A double-click on the left list is passed on as this control's
 * DoubleClick event. The table gives each list half the width, with a fixed 20-pixel gap between
 * them.
 */
using Microsoft.VisualBasic.CompilerServices;
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Runtime.CompilerServices;
using Lorrorio.Core;
using Lorrorio.CoreUI;
using System.Collections.Generic;
using Microsoft.VisualBasic;
using System.Diagnostics;

namespace Lorrorio.OC.Import.Wizard
{
	[DesignerGenerated()]internal partial class uiCustomLayout : System.Windows.Forms.UserControl
	{
		
		/// <summary>
		/// The designer container is disposed only on an explicit dispose and only if it was ever
		/// created. The base call sits in finally so it still runs if disposing the container
		/// throws.
		/// </summary>
		[DebuggerNonUserCode()]protected override void Dispose(bool disposing)
		{
			try
			{
				if (disposing && components != null)
				{
					components.Dispose();
				}
			}
			finally
			{
				base.Dispose(disposing);
			}
		}
		
		//Required by the Windows Form Designer
		private System.ComponentModel.IContainer components;
		
		/// <summary>
		/// Load and Resize are hooked before InitializeComponent. The Load handler docks the table
		/// to fill the control, replacing its fixed designer size of 318 by 89.
		/// </summary>
		public uiCustomLayout()
		{
			Load += new System.EventHandler(uiCustomLayout_Load);
			Resize += new System.EventHandler(uiCustomLayout_Resize);
			
			//This call is required by the Windows Form Designer.
			InitializeComponent();
			
		}
		
		//NOTE: The following procedure is required by the Windows Form Designer
		//It can be modified using the Windows Form Designer.  
		//Do not modify it using the code editor.
		[DebuggerStepThrough()]private void InitializeComponent()
		{
			this.TableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
			this.lvwLayout = new System.Windows.Forms.ListView();
			this.lvwColumns = new System.Windows.Forms.ListView();
			this.TableLayoutPanel1.SuspendLayout();
			this.SuspendLayout();
			//TableLayoutPanel1
			this.TableLayoutPanel1.ColumnCount = 3;
			this.TableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50f));
			this.TableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 20f));
			this.TableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50f));
			this.TableLayoutPanel1.Controls.Add(this.lvwLayout, 0, 0);
			this.TableLayoutPanel1.Controls.Add(this.lvwColumns, 2, 0);
			this.TableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
			this.TableLayoutPanel1.Margin = new System.Windows.Forms.Padding(0);
			this.TableLayoutPanel1.Name = "TableLayoutPanel1";
			this.TableLayoutPanel1.RowCount = 1;
			this.TableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100f));
			this.TableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20f));
			this.TableLayoutPanel1.Size = new System.Drawing.Size(318, 89);
			this.TableLayoutPanel1.TabIndex = 0;
			//lvwLayout
			this.lvwLayout.Dock = System.Windows.Forms.DockStyle.Fill;
			this.lvwLayout.Location = new System.Drawing.Point(0, 0);
			this.lvwLayout.Margin = new System.Windows.Forms.Padding(0);
			this.lvwLayout.Name = "lvwLayout";
			this.lvwLayout.Size = new System.Drawing.Size(149, 89);
			this.lvwLayout.TabIndex = 3;
			this.lvwLayout.UseCompatibleStateImageBehavior = false;
			//lvwColumns
			this.lvwColumns.Dock = System.Windows.Forms.DockStyle.Fill;
			this.lvwColumns.Location = new System.Drawing.Point(169, 0);
			this.lvwColumns.Margin = new System.Windows.Forms.Padding(0);
			this.lvwColumns.Name = "lvwColumns";
			this.lvwColumns.Size = new System.Drawing.Size(149, 89);
			this.lvwColumns.TabIndex = 3;
			this.lvwColumns.UseCompatibleStateImageBehavior = false;
			//uiCustomLayout
			this.AutoScaleDimensions = new System.Drawing.SizeF(6f, 13f);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.TableLayoutPanel1);
			this.Margin = new System.Windows.Forms.Padding(0);
			this.Name = "uiCustomLayout";
			this.Size = new System.Drawing.Size(341, 112);
			this.TableLayoutPanel1.ResumeLayout(false);
			this.ResumeLayout(false);
		}
		/// <summary>
		/// Each control field sits behind a property with a synchronized setter. Only the lvwLayout
		/// setter does more than store the value.
		/// </summary>
		internal virtual System.Windows.Forms.TableLayoutPanel TableLayoutPanel1
		{
			get
			{
				return _TableLayoutPanel1;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				_TableLayoutPanel1 = value;
			}
		}
		private System.Windows.Forms.TableLayoutPanel _TableLayoutPanel1;
		internal virtual System.Windows.Forms.ListBox lstLayouts
		{
			get
			{
				return _lstLayouts;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				_lstLayouts = value;
			}
		}
		private System.Windows.Forms.ListBox _lstLayouts;
		internal virtual System.Windows.Forms.ListBox lstColumns
		{
			get
			{
				return _lstColumns;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				_lstColumns = value;
			}
		}
		private System.Windows.Forms.ListBox _lstColumns;
		internal virtual System.Windows.Forms.ListView lvwLayout
		{
			get
			{
				return _lvwLayout;
			}

			// Detaching from the old list view before the swap, then attaching to the new one,
			// keeps each list view bound to the handlers exactly once. This includes the
			// assignment in InitializeComponent, which is what first wires the double-click and
			// selection events. Assigning null leaves nothing attached.
			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				MouseEventHandler MouseDoubleClick = lvwLayout_MouseDoubleClick;
				EventHandler SelectedIndexChanged = lvwLayout_SelectedIndexChanged;
				if (_lvwLayout != null) {
					_lvwLayout.MouseDoubleClick -= MouseDoubleClick;
					_lvwLayout.SelectedIndexChanged -= SelectedIndexChanged;
				}
				_lvwLayout = value;
				if (_lvwLayout != null) {
					_lvwLayout.MouseDoubleClick += MouseDoubleClick;
					_lvwLayout.SelectedIndexChanged += SelectedIndexChanged;
				}
			}
		}
		private System.Windows.Forms.ListView _lvwLayout;
		internal virtual System.Windows.Forms.ListView lvwColumns
		{
			get
			{
				return _lvwColumns;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				_lvwColumns = value;
			}
		}
		private System.Windows.Forms.ListView _lvwColumns;
		internal delegate void DoubleClickEventHandler(object sender, System.EventArgs e);
		private DoubleClickEventHandler DoubleClickEvent;
		internal event DoubleClickEventHandler DoubleClick
		{
			// Lock-free add: read the current delegate, combine the new handler into it, and
			// publish the result with CompareExchange. If another thread changed the field in
			// between, the loop retries from the value it found.
			add
			{
				DoubleClickEventHandler DoubleClickEvent_delegate = DoubleClickEvent;
				DoubleClickEventHandler DoubleClickEvent_delegate_last_instance;
				do {
					DoubleClickEvent_delegate_last_instance = DoubleClickEvent_delegate;
					DoubleClickEventHandler DoubleClickEvent_combined = (DoubleClickEventHandler)System.Delegate.Combine(DoubleClickEvent_delegate_last_instance, value);
					DoubleClickEvent_delegate = System.Threading.Interlocked.CompareExchange(ref DoubleClickEvent, DoubleClickEvent_combined, DoubleClickEvent_delegate_last_instance);
				} while (!object.ReferenceEquals(DoubleClickEvent_delegate, DoubleClickEvent_delegate_last_instance));
			}
			// Same retry loop as add, but it builds the new delegate with Delegate.Remove.
			// Removing a handler that is not subscribed leaves the list unchanged.
			remove
			{
				DoubleClickEventHandler DoubleClickEvent_delegate = DoubleClickEvent;
				DoubleClickEventHandler DoubleClickEvent_delegate_last_instance;
				do {
					DoubleClickEvent_delegate_last_instance = DoubleClickEvent_delegate;
					DoubleClickEventHandler DoubleClickEvent_combined = (DoubleClickEventHandler)System.Delegate.Remove(DoubleClickEvent_delegate_last_instance, value);
					DoubleClickEvent_delegate = System.Threading.Interlocked.CompareExchange(ref DoubleClickEvent, DoubleClickEvent_combined, DoubleClickEvent_delegate_last_instance);
				} while (!object.ReferenceEquals(DoubleClickEvent_delegate, DoubleClickEvent_delegate_last_instance));
			}
		}

		/// <summary>
		/// The event carries no arguments, so subscribers must read the current selection from the
		/// control themselves.
		/// </summary>
		internal delegate void SelectedChangedEventHandler();
		private SelectedChangedEventHandler SelectedChangedEvent;
		internal event SelectedChangedEventHandler SelectedChanged
		{
			add
			{
				SelectedChangedEventHandler SelectedChangedEvent_delegate = SelectedChangedEvent;
				SelectedChangedEventHandler SelectedChangedEvent_delegate_last_instance;
				do {
					SelectedChangedEvent_delegate_last_instance = SelectedChangedEvent_delegate;
					SelectedChangedEventHandler SelectedChangedEvent_combined = (SelectedChangedEventHandler)System.Delegate.Combine(SelectedChangedEvent_delegate_last_instance, value);
					SelectedChangedEvent_delegate = System.Threading.Interlocked.CompareExchange(ref SelectedChangedEvent, SelectedChangedEvent_combined, SelectedChangedEvent_delegate_last_instance);
				} while (!object.ReferenceEquals(SelectedChangedEvent_delegate, SelectedChangedEvent_delegate_last_instance));
			}
			remove
			{
				SelectedChangedEventHandler SelectedChangedEvent_delegate = SelectedChangedEvent;
				SelectedChangedEventHandler SelectedChangedEvent_delegate_last_instance;
				do {
					SelectedChangedEvent_delegate_last_instance = SelectedChangedEvent_delegate;
					SelectedChangedEventHandler SelectedChangedEvent_combined = (SelectedChangedEventHandler)System.Delegate.Remove(SelectedChangedEvent_delegate_last_instance, value);
					SelectedChangedEvent_delegate = System.Threading.Interlocked.CompareExchange(ref SelectedChangedEvent, SelectedChangedEvent_combined, SelectedChangedEvent_delegate_last_instance);
				} while (!object.ReferenceEquals(SelectedChangedEvent_delegate, SelectedChangedEvent_delegate_last_instance));
			}
		}

		
		/// <summary>
		/// Returns 0 when the lists were built. Any exception goes to Messaging.HandleUnexpected,
		/// and its return code is handed back instead.
		/// </summary>
		internal ReturnCode Initialize(cRecordType ovRecordType)
		{
			ReturnCode functionReturnValue = default(ReturnCode);
			try {
				zzInitUI(ovRecordType);
			
			} catch (Exception e) {
				ProjectData.SetProjectError(e);
				Exception ex = e;
				functionReturnValue = Messaging.HandleUnexpected(ex);
				ProjectData.ClearProjectError();
				return functionReturnValue;
			}
			
			functionReturnValue = 0;
			return functionReturnValue;
		}
		
		/// <summary>
		/// Both column collections and the layout items are cleared before refilling, so calling
		/// Initialize again rebuilds the lists rather than appending. The right list gets Control
		/// and ControlDark colours and hides its selection when unfocused, so it reads as display
		/// only. This method must run before zzAddColumns, because it creates the header that
		/// zzAddColumns renames.
		/// </summary>
		private void zzInitUI(cRecordType ovRecordType)
		{
			ListView ovListView = _lvwLayout;
			ListView.ColumnHeaderCollection ovLvwLayoutsCols = ovListView.Columns;
			
			ovLvwLayoutsCols.Clear();
			ovLvwLayoutsCols.Add("Custom Layouts for " + ovRecordType.Title);
			ovListView.FullRowSelect = true;
			ovListView.HideSelection = false;
			ovListView.ShowItemToolTips = true;
			ovListView.View = View.Details;
			
			ovListView = _lvwColumns;
			ListView.ColumnHeaderCollection ovLvwColumnsCols = ovListView.Columns;
			
			ovLvwColumnsCols.Clear();
			ovLvwColumnsCols.Add("Columns in Layout");
			ovListView.BackColor = Color.FromKnownColor(KnownColor.Control);
			ovListView.ForeColor = Color.FromKnownColor(KnownColor.ControlDark);
			ovListView.FullRowSelect = true;
			ovListView.HideSelection = true;
			ovListView.ShowItemToolTips = true;
			ovListView.View = View.Details;
			
			ListView.ListViewItemCollection ovItems = lvwLayout.Items;
			ovItems.Clear();
			
			foreach (cLayout ovLayout in ovRecordType.Layouts) {
				ovItems.Add(ovLayout.Name);
				// The cLayout object is stored in the new row's Tag, so the row carries the layout
				// itself and not just its name.
				ovItems[ovItems.Count - 1].Tag = ovLayout;
			}
			
		}
		/// <summary>
		/// The right list is cleared first, so a null layout leaves it empty. For a layout named
		/// Basic, the header becomes "Columns in Basic Layout". If the header does not exist yet,
		/// the Columns[0] lookup throws. That exception, like any other here, is only written to
		/// the log and never shown to the user.
		/// </summary>
		private void zzAddColumns(cLayout ovLayout)
		{
			try {
				
				ListView.ListViewItemCollection ovItems = lvwColumns.Items;
				ovItems.Clear();
				
				if (ovLayout == null) {
					return ;
				}
				lvwColumns.Columns[0].Text = "Columns in " + ovLayout.Name + " Layout";
				
				foreach (cColumnDef ovColDef in ovLayout.Columns) {
					ovItems.Add(ovColDef.Name);
				}
				
			} catch (Exception e) {
				ProjectData.SetProjectError(e);
				Exception ex = e;
				Log.Action(ex);
				ProjectData.ClearProjectError();
				
			}
			
		}
		/// <summary>
		/// The delegate is copied to a local before the null check, so a handler removed on another
		/// thread between the check and the call cannot cause a null invocation. The original
		/// sender and mouse arguments are passed through unchanged.
		/// </summary>
		private void lvwLayout_MouseDoubleClick(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			DoubleClickEventHandler DoubleClickEvent = this.DoubleClickEvent;
			if (DoubleClickEvent != null) {
				DoubleClickEvent(RuntimeHelpers.GetObjectValue(sender), e);
			}
		}
		/// <summary>
		/// The column list is refreshed before SelectedChanged is raised, so subscribers already
		/// see the right-hand list matching the new selection.
		/// </summary>
		private void lvwLayout_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			zzAddColumns(SelectedLayout());
			
			SelectedChangedEventHandler SelectedChangedEvent = this.SelectedChangedEvent;
			if (SelectedChangedEvent != null) {
				SelectedChangedEvent();
			}
		}
		/// <summary>
		/// Docking is set here rather than in the designer code, so the table tracks the control's
		/// size from the first layout onward.
		/// </summary>
		private void uiCustomLayout_Load(object sender, System.EventArgs e)
		{
			TableLayoutPanel1.Dock = DockStyle.Fill;
		}
		
	}
}

/*
 * Shows the non-fixed columns of a record type, or of the given custom layout when the record type
 * has custom layouts, as a checklist, and keeps each column's IsSelected flag in step with its
 * check box. Initialize must run first: until it succeeds, check changes are ignored and
 * SelectedChanged is not raised. SelectedColumns reads the checked items back as their ColumnDef
 * tags.
 */
using Lorrorio.Core;
using Lorrorio.CoreUI;
using Lorrorio.CoreUI.Controls;
using Lorrorio.CoreUI.UserControls.ListView;
using System;
using System.Collections.Generic;
using System.Windows.Forms;


namespace Lorrorio.OC.Import.Wizard.Controls {
	/// <summary>
	/// Control for choosing columns to include in a particular import; to be used in connection with ucCustomLayout
	/// </summary>
	internal partial class ucColumns : UserControl {

		#region Constructor

		public ucColumns() => InitializeComponent();

		#endregion


		#region Events

		public event EventHandler SelectedChanged;

		#endregion


		#region Events handlers

		//Just fire double-click event
		private void listView1_DoubleClick (object sender, EventArgs e) => OnDoubleClick(e);

		private void listView1_ItemChecked (object sender, ItemCheckedEventArgs e) {
			// Setting Checked while items are loaded raises ItemChecked, so this guard stops
			// loading from writing back flags or raising SelectedChanged.
			if (!bmInitialized) return;
			try {
				((ColumnDef)e.Item.Tag).IsSelected = e.Item.Checked;
				SelectedChanged?.Invoke(this, EventArgs.Empty);
			} catch { }
		}

		#endregion


		#region Public methods

		public List<ColumnDef> SelectedColumns () {
			var ovRet = new List<ColumnDef>();
			foreach (ListViewItem ovItem in listView1.CheckedItems) {
				ovRet.Add((ColumnDef)ovItem.Tag);
			}
			return ovRet;
		}

		public ReturnCode Initialize (cRecordType ovRecordType, CustomLayout ovLayout) {
			try {
				zzInitUI(ovRecordType, ovLayout);
			} catch (Exception ovEx) {
				return Messaging.HandleUnexpected(ovEx);
			}
			// Set only after zzInitUI returns without throwing, so a failed load leaves check
			// changes ignored.
			bmInitialized = true;
			return ReturnCode.Success;
		}

		#endregion


		#region UI initialization

		private bool bmInitialized = false;

		//Set up UI controls, including populating fields and auto-selecting items
		private void zzInitUI (cRecordType ovRecordType, CustomLayout ovLayout) {
			listView1.ColumnHeaders = new ColumnHeader[] { StandardListView.NewColHeader(ovRecordType.Title + " Columns") };
			listView1.Items.Clear();
			zzInitUI_LoadColumns(ovRecordType, ovLayout);
			ListViewHelper.SetSelectedItem(listView1, 0, false);
		}

		//Add one item for each column
		private void zzInitUI_LoadColumns (cRecordType ovRecordType, CustomLayout ovLayout) {
			// ovLayout is read only when HasCustomLayouts is true, so it may be null otherwise.
			var ovColumns = ovRecordType.HasCustomLayouts ? ovLayout.Columns : ovRecordType.Columns;
			foreach (ColumnDef ovColumn in ovColumns.Values) {
				zzAddColumn(ovColumn);
			}
		}

		//Add a single column - this is called by zzInitUI_LoadColumns
		private void zzAddColumn (ColumnDef ovColumn) {
			// Fixed columns get no item, so they never appear in SelectedColumns.
			if (ovColumn.IsFixed) return;
			try {
				var ovItem = listView1.Add(ovColumn.Caption);
				ovItem.Tag = ovColumn;
				ovItem.Checked = ovColumn.IsSelected;
			} catch (Exception ovEx) {
				Log.Exception(ovEx);
			}
		}

		#endregion

	}
}

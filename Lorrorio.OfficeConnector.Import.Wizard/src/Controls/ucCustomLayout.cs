using Lorrorio.Core;
using Lorrorio.CoreUI;
using Lorrorio.CoreUI.Controls;
using Lorrorio.CoreUI.UserControls.ListView;
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Lorrorio.OC.Import.Wizard.Controls {

	/// <summary>
	/// Control used to select a custom layout from a list of available layouts
	/// </summary>
	internal partial class ucCustomLayout : UserControl {

		#region Constructor

		/// <summary>
		/// Constructor, called automatically
		/// </summary>
		public ucCustomLayout () => InitializeComponent();

		#endregion


		#region Events

		/// <summary>
		/// This declaration hides Control.DoubleClick. Handlers attached through a ucCustomLayout
		/// reference get only a mouse double-click on the layout list.
		/// </summary>
		public event EventHandler DoubleClick;

		public event EventHandler SelectedChanged;

		#endregion


		#region Event handlers

		//Raise the double-click event when the layout list is double-clicked with the mouse
		private void lvwLayout_MouseDoubleClick (object sender, MouseEventArgs e) {
			DoubleClick?.Invoke(this, EventArgs.Empty);
		}

		private void lvwLayout_SelectedIndexChanged (object sender, EventArgs e) {
			// The event also fires when the selection is cleared. Skipping that case keeps the
			// columns list showing the previous layout and raises no event.
			if (lvwLayout.SelectedItems.Count <= 0) return;
			zzAddColumns(SelectedLayout());
			SelectedChanged?.Invoke(this, EventArgs.Empty);
		}

		#endregion


		#region Public functions

		/// <summary>
		/// Returns definition for selected layout
		/// </summary>
		internal CustomLayout SelectedLayout () {
			try {
				// Returns null if reading the selection or casting its Tag fails.
				return (CustomLayout)lvwLayout.SelectedItem.Tag;
			} catch {
				return null;
			}
		}

		/// <summary>
		/// UI initialization for selecting import layout
		/// </summary>
		/// <param name="ovRecordType"></param>
		internal ReturnCode Initialize (cRecordType ovRecordType) {
			try {
				zzInitUI(ovRecordType);
			} catch (Exception ovEx) {
				return Messaging.HandleUnexpected(ovEx);
			}
			return ReturnCode.Success;
		}

		#endregion


		#region Private methods

		private void zzInitUI (cRecordType ovRecordType) {

			// Set up layout listview
			ListViewHelper.FormatListView(lvwLayout);
			lvwLayout.ShowItemToolTips = true;
			lvwLayout.ColumnHeaders = new ColumnHeader[] {
				StandardListView.NewColHeader("Custom Layouts for " + ovRecordType.Title)
			};

			// Set up column listview
			ListViewHelper.FormatListView(lvwColumns);
			lvwColumns.ShowItemToolTips = true;
			// Control background and dimmed text mark this list as display only. No handler is
			// attached to it.
			lvwColumns.BackColor = Color.FromKnownColor(KnownColor.Control);
			lvwColumns.ForeColor = Color.FromKnownColor(KnownColor.ControlDark);
			lvwColumns.ColumnHeaders = new ColumnHeader[] {
				StandardListView.NewColHeader("Columns in Layout")
			};

			// Load layouts
			lvwLayout.Items.Clear();
			// Layouts are listed in the order the Layouts collection yields its values.
			foreach (CustomLayout ovLayout in ovRecordType.Layouts.Values) {
				lvwLayout.Add(ovLayout, ovLayout.Name);
			}

			#region Set up default layout

			//Select first layout in the list
			ListViewHelper.SetSelectedItem(lvwLayout, 0, true);

			#endregion

		}

		/// <summary>
		/// Replaces the right-hand list with the layout's columns, each item keeping its ColumnDef
		/// in Tag. Errors are logged, not thrown.
		/// </summary>
		private void zzAddColumns (CustomLayout ovLayout) {
			try {
				lvwColumns.Columns[0].Text = "Columns in " + ovLayout.Name + " Layout";
				lvwColumns.Items.Clear();
				if (ovLayout == null) return;
				foreach (ColumnDef ovColumn in ovLayout.Columns.Values) {
					lvwColumns.Add(ovColumn.Name).Tag = ovColumn;
				}
			} catch (Exception ovEx) {
				Log.Exception(ovEx);
			}

		}

		#endregion

	}
}
